/*
 * Compresses a voice's 10-bit PCM samples, centred on 0x200, into a stream of packed 16-bit words
 * and hands it to FileOutputer. Each frame is coded as 4-bit or 5-bit quantizer indices,
 * differential or not, with a 6-bit scale, or as raw samples. Compress runs three passes over
 * shared instance state. CalculateFrameData walks the signal, lets CheckNextFrameMode try the
 * modes through Encode, and records each winner through AppendDataToVector in a per-sample code
 * list, a reconstructed-sample list and a frame list. For most formats
 * ReEnocdeLargestNormalizeErrorFrame then spends leftover size on raw PCM frames, and
 * SynthesizeEncodedFile finally packs the edited frame list into words. _decodedVector has to stay
 * aligned with sample positions throughout, because every differential frame is predicted from the
 * decoded sample just before it, while MakePCT and MakeRampUpDownTable export the samples without
 * compressing them.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using Quaneno.Util;
using System.Linq;
using System.Threading;

namespace Quaneno.Audio.Encode.NY5
{
    /// <summary>
    /// All encoding state lives in instance fields. Compress never clears the lists before filling
    /// them, so it relies on them still being empty, as the field initialisers leave them.
    /// </summary>
    internal class NY5EncoderNoQio : IDisposable
    {
        /// <summary>
        /// Supplies PCM10BitVector (2-byte elements holding values around the 0x200 midpoint) and
        /// SampleRate to every path. When it is null, MakePCT, MakeRampUpDownTable and Compress
        /// return (-1, null) without touching any other state.
        /// </summary>
        private readonly VoiceSource voiceData;

        /// <summary>
        /// Taken from Constants.ErrorWeightFactorvector for the chosen format. Encode multiplies it
        /// into its rejection threshold, and a negative value makes CheckNextFrameMode emit nothing
        /// but PCM frames.
        /// </summary>
        private double _dSelectedFactor;

        private bool _mDisposed;

        /// <summary>
        /// Final packed words. Only SynthesizeEncodedFile appends to it, and Compress copies it
        /// into the exported byte array.
        /// </summary>
        private List<ushort> _encodedVector = new List<ushort>();

        private List<int> _muteCountVector = new List<int>();

        /// <summary>
        /// Holds one entry per input sample, at the same index: a signed quantizer index for 4- and
        /// 5-bit frames, or the raw sample for PCM frames. SynthesizeEncodedFile reads it at each
        /// frame's StartIndex, so every insertion or removal here must be mirrored in _frameDatas.
        /// </summary>
        private List<short> _tempEncodedVector = new List<short>();

        /// <summary>
        /// Reconstructed samples, kept in step with _tempEncodedVector. Encode takes its
        /// differential predictor from the entry at startIndex - 1. Whenever a frame is encoded
        /// this list must therefore end exactly before that frame, and CalculateFrameData's
        /// rollback and the refinement pass both keep it that way.
        /// </summary>
        private List<short> _decodedVector = new List<short>();

        /// <summary>
        /// The _d4, _nd4, _d5 and _nd5 encoded/decoded arrays are scratch outputs of the latest
        /// CheckNextFrameMode call, one pair per width and differential setting. AppendDataToVector
        /// copies the pair that matches the chosen mode, so it must run before the next
        /// CheckNextFrameMode call replaces them.
        /// </summary>
        private short[] _d4Encoded;

        private short[] _d4Decoded;

        private short[] _nd4Encoded;

        private short[] _nd4Decoded;

        private short[] _d5Encoded;

        private short[] _d5Decoded;

        private short[] _nd5Encoded;

        private short[] _nd5Decoded;

        /// <summary>
        /// Raw samples of the latest PCM frame that CheckNextFrameMode chose. AppendDataToVector
        /// appends it to both the code list and the decoded list, because a PCM frame decodes to
        /// its own samples.
        /// </summary>
        private short[] _pcmModeFrame;

        /// <summary>
        /// Frames in signal order, with no gaps: each StartIndex equals the sum of the FrameSizes
        /// before it. Refinement keeps this true by replacing frames with PCM frames that cover the
        /// same number of samples.
        /// </summary>
        private List<FrameData> _frameDatas = new List<FrameData>();

        /// <summary>
        /// Frame count passed to SynthesizeEncodedFile. CalculateFrameData sets it, and refinement
        /// subtracts 2 per removed pair and adds 1 per inserted frame, so it tracks
        /// _frameDatas.Count.
        /// </summary>
        private int _iFrameCount;

        /// <summary>
        /// Scale index the latest CheckNextFrameMode call found for each mode. It is -1 when that
        /// mode was not tried or no scale was accepted, because each call resets all four first.
        /// </summary>
        private int _iD4Scaler;

        private int _iND4Scaler;

        private int _iD5Scaler;

        private int _iND5Scaler;

        /// <summary>
        /// Running size estimate: +8 for each appended or inserted frame, -16 when refinement
        /// removes a pair. Eight matches what SynthesizeEncodedFile writes for any frame that is
        /// not last: 20 four-bit, 16 five-bit or 8 PCM samples, or 18, 14 and 6 before a mode
        /// change, each pack into eight words.
        /// </summary>
        private int _currentRomSize;

        /// <summary>
        /// 99% of the halved target size. CheckNextFrameMode projects the size so far onto the
        /// whole signal and compares it with this bound. The result decides whether the 4-bit
        /// differential attempt has to pass the error threshold.
        /// </summary>
        private int _idealRomSizeUpperBond;

        /// <summary>
        /// True at 8000 samples per second or less. Encode then ranks scales by plain squared error
        /// instead of amplitude-weighted error.
        /// </summary>
        private bool _isLowSampleRate;

        /// <summary>
        /// Holds each sample's relative error, |sample - decoded| / |sample - 0x200|, or -1 when
        /// the sample is exactly 0x200. A slot's value comes from the most recent Encode call that
        /// covered it: that call first zeroes its range, then rewrites it for each new best scale.
        /// Refinement averages this array per frame.
        /// </summary>
        private double[] _normalizedError;

        /// <summary>
        /// Maps the total sample count of two merged frames to (number of 8-sample PCM frames,
        /// number of 6-sample PCM frames) that add up to it. For example, 40 gives 2×8 + 4×6 = 40,
        /// and 34 gives 2×8 + 3×6 = 34. A total missing from the table, such as 36, makes
        /// refinement skip that candidate.
        /// </summary>
        private readonly Dictionary<int, Tuple<int, int>> REFINE_APPENDING_DATA_SETTING =
                    new Dictionary<int, Tuple<int, int>>()
                        {
                            { 42, Tuple.Create(3, 3) },
                            { 40, Tuple.Create(2, 4) },
                            { 38, Tuple.Create(4, 1) },
                            { 34, Tuple.Create(2, 3) },
                            { 32, Tuple.Create(1, 4) },
                            { 30, Tuple.Create(0, 5) },
                            { 28, Tuple.Create(2, 2) },
                            { 26, Tuple.Create(1, 3) },
                            { 24, Tuple.Create(0, 4) },
                            { 22, Tuple.Create(2, 1) },
                            { 20, Tuple.Create(1, 2) },
                        };

        /// <summary>
        /// Only stores the source. A null source is accepted and turns the encoding methods into
        /// (-1, null) returns.
        /// </summary>
        public NY5EncoderNoQio(VoiceSource voiceSource)
        {
            this.voiceData = voiceSource;
        }

        /// <summary>
        /// Exports the samples uncompressed as a PCT image. The returned count is in 16-bit words,
        /// which equals the sample count.
        /// </summary>
        internal Tuple<int, IEncodedSource> MakePCT(bool bIsEnableEncryption, AbstractNY5EncodingConfigure configure)
        {
            if (voiceData == null)
                return Tuple.Create((int)-1, (IEncodedSource) null);
            // Two bytes per sample; BlockCopy copies the sample array's memory byte for byte.
            Byte[] PCT = new byte[voiceData.PCM10BitVector.Length * 2];
            Buffer.BlockCopy(voiceData.PCM10BitVector, 0, PCT, 0, PCT.Length);
            PctFileInfo info = new PctFileInfo() { SamplesPerSecond = voiceData.SampleRate };
            return Tuple.Create<int, IEncodedSource>(PCT.Length/2, FileOutputer.ExportPCT(voiceData.EncodeAudioSource, info, PCT, configure));
        }

        /// <summary>
        /// Exports the samples as one raw V5x stream. The layout is a 0xC0 word, every sample, then
        /// 0x3FF, 0 and 0, so N samples become N + 4 words, and that count is returned. 0xC0 is the
        /// word SynthesizeEncodedFile uses for a PCM frame, and 0x3FF followed by 0 is how it
        /// closes a final PCM frame.
        /// </summary>
        internal Tuple<int, IEncodedSource> MakeRampUpDownTable(bool bIsEnableEncryption, AbstractNY5EncodingConfigure configure)
        {
            if (voiceData == null)
                return Tuple.Create((int)-1, (IEncodedSource) null);
            Byte[] tempPCT = new byte[(voiceData.PCM10BitVector.Length + 4) * 2];
            Buffer.BlockCopy(BitConverter.GetBytes((UInt16)0xC0), 0, tempPCT, 0, 2);
            Buffer.BlockCopy(voiceData.PCM10BitVector, 0, tempPCT, 2, voiceData.PCM10BitVector.Length * 2);
            // The three trailing words land in the last three 16-bit slots, at byte offsets
            // Length-6, -4 and -2. With 3 samples the buffer is 14 bytes, the samples occupy bytes
            // 2–7, and the trailing words sit at bytes 8, 10 and 12.
            Buffer.BlockCopy(BitConverter.GetBytes((UInt16)0x3FF), 0, tempPCT, tempPCT.Length - 6, 2);
            Buffer.BlockCopy(BitConverter.GetBytes((UInt16)0x00), 0, tempPCT, tempPCT.Length - 4, 2);
            Buffer.BlockCopy(BitConverter.GetBytes((UInt16)0x00), 0, tempPCT, tempPCT.Length - 2, 2);
            V5xFileInfo info = new V5xFileInfo() { Factor = VoiceEncodingFactor.Raw, HasQio = false, SoftwareQioUsedChannel = new List<int>(), SamplesPerSecond = voiceData.SampleRate };
            return Tuple.Create<int, IEncodedSource>(tempPCT.Length / 2, FileOutputer.ExportV5X(voiceData.EncodeAudioSource, info, tempPCT, new byte[0], configure));
        }

        public int MakeAD5()
        {
            return 0;
        }

        /// <summary>
        /// Runs frame selection, optional refinement and packing, then exports and returns (packed
        /// word count, exported source). Progress is mapped to 0–32, 32–95 and 95–100, or frame
        /// selection takes 0–95 when refinement is skipped. Cancellation anywhere surfaces as
        /// FaultException&lt;EncodingResultCode&gt; carrying CANCEL_ENCODING.
        /// </summary>
        internal Tuple<int, IEncodedSource> Compress(V5xFileInfo format, AbstractNY5EncodingConfigure configure, IProgressHandler handler)
        {
            if (voiceData == null)
                return Tuple.Create((int)-1, (IEncodedSource) null);
            _isLowSampleRate = voiceData.SampleRate <= 8000;
            _dSelectedFactor = Constants.ErrorWeightFactorvector[format.Factor];
            // The Raw and CompatibilityGPT formats skip the refinement pass that turns spare size
            // into PCM frames.
            bool bIsNeedRecalFQDataFlag = !(format.Factor == VoiceEncodingFactor.Raw || format.Factor == VoiceEncodingFactor.CompatibilityGPT) ;
            // The target comes from the sample count and format and is halved. The halved value is
            // what both the 99% bound and refinement's stopping point compare against
            // _currentRomSize.
            int targetRomSize = new NY5VoiceEncoder().GetTargetROMSize(new NY5SampleCountRomSizeConfig(voiceData.PCM10BitVector.Length, format.Factor)) / 2;
            _idealRomSizeUpperBond = (int)(targetRomSize * 0.99);
            // One zeroed slot per input sample; Encode fills it during frame selection and
            // refinement reads it.
            _normalizedError = new double[voiceData.PCM10BitVector.Length];

            _iFrameCount = CalculateFrameData(configure.Token, new RangeProgressHandler(handler, 0, bIsNeedRecalFQDataFlag ? 32 : 95));
            if (bIsNeedRecalFQDataFlag)
            {
                ReEnocdeLargestNormalizeErrorFrame(targetRomSize, configure.Token, new RangeProgressHandler(handler, 32, 95));
            }
            
            SynthesizeEncodedFile(_iFrameCount, configure.Token, new RangeProgressHandler(handler, 95, 100));
            // The ushort list becomes a byte array twice its length, while the returned count
            // stays in 16-bit words.
            Byte[] tempEncodedVector = new Byte[_encodedVector.Count * 2];
            Buffer.BlockCopy(_encodedVector.ToArray(), 0, tempEncodedVector, 0, tempEncodedVector.Length);

            return Tuple.Create<int, IEncodedSource>(_encodedVector.Count, FileOutputer.ExportV5X(voiceData.EncodeAudioSource, format, tempEncodedVector, new byte[0], configure));
        }

        /**
         * @brief 指定したエンコードモードで,指定した信号の最適なスケーリング番号を返す関数
         * @param   bitMode 動作させるエンコードモード
         * @param   differential    差分の有無
         * @return  最適化されたスケーリング番号 0～63、見つからなかった場合 -1
         */
        private int Encode(int bitMode, bool differential, int startIndex, int sampleCount, ref short[] encoded, ref short[] decoded, bool forceEncode, CancellationToken cancellationToken)
        {
            // Tries all 64 scale indices on sampleCount samples from startIndex and returns the
            // cheapest one. It copies that scale's codes into encoded and its reconstruction into
            // decoded; both must hold sampleCount entries, and encoded is left untouched when -1
            // is returned. Cost is amplitude-weighted squared error, or plain squared error at low
            // sample rates. Without forceEncode, scales whose squared error exceeds the threshold
            // are rejected, so -1 means none stayed within it.
            int max = 0;
            int temp;
            short[] curSample = new short[sampleCount];
            double[] weightedError = new double[64];
            double[] error = new double[64];
            double[] normalError = new double[64];
            double[] accumulatedError = new double[64];
            short[,] encodedSample = new short[64, sampleCount];
            // Allocates sampleCount - 2 entries, or none when sampleCount is below 2.
            short[,] encodedSamplePrev = new short[64, Math.Max(sampleCount - 2, 0)];
            double[] baseweight = new double[sampleCount];
            short[] diffSample = new short[sampleCount];
            // Best costs found so far. baseNormalError is tightened only in the low-rate branch
            // and accumulatedNormalError only in the other, so each branch prunes on its own
            // metric.
            double baseNormalError = Double.MaxValue;
            double accumulatedNormalError = Double.MaxValue;
            double preAccumulatedNormalError = Double.MaxValue;
            int optimizedCurve = -1;
            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }
            Buffer.BlockCopy(voiceData.PCM10BitVector, startIndex * 2, curSample, 0, curSample.Length * 2);
            // Zeroes this window's slots in _normalizedError (8 bytes per double) before the
            // search. Ratios from an earlier attempt on these samples therefore do not survive if
            // no scale wins here.
            Buffer.BlockCopy(Enumerable.Repeat(0d, sampleCount).ToArray(), 0, _normalizedError, startIndex * 8, sampleCount * 8);
            for (int i = 0; i < sampleCount; ++i)
            {
                // max ends up as the peak deviation from 0x200. baseweight is the distance to the
                // nearer rail: 0x300 weighs 256, 0x200 weighs 512 and 0 weighs 0, so errors on
                // quiet samples near the midpoint count most.
                temp = Math.Abs(curSample[i] - 0x200);
                if (temp > max)
                {
                    max = temp;
                }

                baseweight[i] = 0x200 - Math.Abs(0x200 - curSample[i]);
            }

            // Rejection limit on summed squared error, growing with peak amplitude and window
            // length. For example, a factor of 0.5, a peak of 100 and 20 samples give 1000.
            float threshold = Convert.ToSingle(_dSelectedFactor * max * sampleCount);

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }
            for (int j = 0; j < 64; ++j)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                short[] decodedSample = new short[sampleCount];
                short[] decodedSamplePrev = new short[Math.Max(sampleCount - 2, 0)];
                error[j] = 0.0;
                // Every scale restarts from the same predictor: the decoded sample just before the
                // window, or 0x200 at the very start of the signal.
                short prevValue = startIndex == 0 ? (short)0x200 : _decodedVector[startIndex - 1];
                for (int i = 0; i < sampleCount; ++i)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    // Differential mode quantizes the step from the previous reconstructed value,
                    // not the previous input, so the encoder follows exactly what decoding will
                    // rebuild. Non-differential mode quantizes the offset from 0x200.
                    diffSample[i] = differential == true ? (short)(curSample[i] - prevValue) : (short)(curSample[i] - 0x200);
                    encodedSample[j, i] = EncodeSingleSample(bitMode, differential, j, diffSample[i], cancellationToken);
                    decodedSample[i] = DecodeSingleSample(prevValue, differential, bitMode, j, encodedSample[j, i]);
                    prevValue = decodedSample[i];
                    int thisError = (curSample[i] - decodedSample[i]) * (curSample[i] - decodedSample[i]);
                    error[j] += thisError;
                    weightedError[j] += thisError * baseweight[i];
                    if (i < sampleCount - 2)
                    {
                        encodedSamplePrev[j, i] = encodedSample[j, i];
                        accumulatedError[j] = error[j];
                        decodedSamplePrev[i] = decodedSample[i];
                        normalError[j] += weightedError[j];
                    }
                    // Without forceEncode, a scale is abandoned as soon as its running squared
                    // error passes the threshold. The -1 markers keep it out of both selection
                    // branches below.
                    if (!forceEncode && error[j] > threshold)
                    {
                        error[j] = -1;
                        weightedError[j] = -1;
                        break;
                    }
                    // Stops early once this scale is already worse than the best so far. The
                    // partial sums it leaves stay above that best, so the strict < tests below
                    // cannot pick it.
                    if (error[j] > baseNormalError || weightedError[j] > accumulatedNormalError)
                        break;
                }
                // Normal rates keep the lowest weighted error. In either branch the first scale
                // runs unpruned and finishes below Double.MaxValue, so a forced call returns a
                // scale whenever samples stay within 0..1023.
                if (!_isLowSampleRate)
                {
                    if (weightedError[j] >= 0 && weightedError[j] < accumulatedNormalError)
                    {
                        accumulatedNormalError = weightedError[j];
                        optimizedCurve = j;
                        Buffer.BlockCopy(decodedSample, 0, decoded, 0, sampleCount * 2);
                        for (int i = 0; i < sampleCount; ++i)
                        {
                            // The error is relative to the sample's own deviation. For example,
                            // sample 640 (0x280) decoded as 630 gives 10/128 ≈ 0.078, and a sample
                            // exactly at 0x200 gets -1 instead of a division by zero.
                            _normalizedError[startIndex + i] = curSample[i] != 0x200 ? (double) Math.Abs(curSample[i] - decodedSample[i]) / Math.Abs(curSample[i] - 0x200) : -1;
                        }
                    }

                    if (normalError[j] >= 0 && normalError[j] < preAccumulatedNormalError)
                    {
                        preAccumulatedNormalError = normalError[j];
                    }
                }
                else
                {
                    // At 8000 samples per second or less, the lowest plain squared error decides.
                    if (error[j] >= 0 && error[j] < baseNormalError)
                    {
                        baseNormalError = error[j];
                        optimizedCurve = j;
                        Buffer.BlockCopy(decodedSample, 0, decoded, 0, sampleCount * 2);
                        for (int i = 0; i < sampleCount; ++i)
                        {
                            _normalizedError[startIndex + i] = curSample[i] != 0x200 ? (double)Math.Abs(curSample[i] - decodedSample[i]) / Math.Abs(curSample[i] - 0x200) : -1;
                        }
                    }
                }
            }

            // Codes are copied only for the winning scale; decoded was already overwritten each
            // time the best changed.
            if (optimizedCurve != -1)
            {
                for (int i = 0; i < sampleCount; ++i)
                {
                    encoded[i] = encodedSample[optimizedCurve, i];
                }
            }

            return optimizedCurve;
        }

        /**
         * @brief   単一サンプルのエンコードを実行する関数
         */
        private static short EncodeSingleSample(int bitMode, bool isDiffMode, int scaleIndex, int diffValue, CancellationToken cancellationToken)
        {
            // Returns the signed position of the first entry in the scale's threshold row that
            // exceeds |diffValue|. If |diffValue| reaches the first two entries but not the third,
            // the result is ±2, with the sign of diffValue. The search caps at 8 for 4-bit and at
            // 16 for 5-bit, so magnitudes run 0–8 and 0–16; any other bitMode yields 0.
            // Differential and non-differential modes use separate threshold tables.
            const int absValueThreshold = 16;

            short sampleValue = 0;
            int absVal = Math.Abs(diffValue);

            switch (bitMode)
            {

                case 4:
                    while (sampleValue < 8)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        if ((isDiffMode == true && absVal < Scale.ScalerD4[scaleIndex, sampleValue]) || (isDiffMode == false && absVal < Scale.ScalerND4[scaleIndex, sampleValue]))
                        {
                            break;
                        }
                        else
                        {
                            sampleValue++;
                        }
                    }
                    break;
                case 5:
                    while (sampleValue < absValueThreshold)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        if ((isDiffMode == true && absVal < Scale.ScalerD5[scaleIndex, sampleValue]) || (isDiffMode == false && absVal < Scale.ScalerND5[scaleIndex, sampleValue]))
                        {
                            break;
                        }
                        else
                        {
                            sampleValue++;
                        }
                    }
                    break;
                default:
                    break;
            }

            // The sign is restored from the input, so a zero index carries no sign.
            return (short)(sampleValue * (diffValue < 0 ? -1 : 1));
        }

        /**
         * @brief   単一サンプルのデコードを実行する関数
         */
        private static short DecodeSingleSample(short prevDecodedValue, bool isDiffMode, int bitMode, int scaleTableIndex, int encodedValue)
        {
            short decodedValue;

            // Rebuilds a sample from a signed index. 4-bit indices read every second column of the
            // shared tables: 4-bit code -3 reads column 6, while 5-bit code -3 reads column 3.
            // Differential decoding moves from prevDecodedValue, and non-differential decoding
            // offsets from 511 downward or 512 upward, ignoring the previous value.
            if (encodedValue < 0)
            {
                decodedValue = isDiffMode == true ? (short)(prevDecodedValue - Scale.DifferentialTable[scaleTableIndex, (-1 * encodedValue) * (bitMode == 4 ? 2 : 1)]) : (short)(511 - Scale.NonDifferentialTable[scaleTableIndex, (-1 * encodedValue) * (bitMode == 4 ? 2 : 1)]);
                // Only a downward step can go below range, so only 0 is clamped here.
                decodedValue = (decodedValue < 0) ? (short)0 : decodedValue;
            }
            else
            {
                decodedValue = isDiffMode == true ? (short)(prevDecodedValue + Scale.DifferentialTable[scaleTableIndex, encodedValue * (bitMode == 4 ? 2 : 1)]) : (short)(512 + Scale.NonDifferentialTable[scaleTableIndex, encodedValue * (bitMode == 4 ? 2 : 1)]);
                // Only an upward step can exceed 10 bits, so this side clamps at 1023.
                decodedValue = (decodedValue > 1023) ? (short)1023 : decodedValue;
            }

            return decodedValue;
        }

        /**
         * @brief   指定した位置から始まる次のフレームの符号化モードを決定し、スケーリング番号とサンプル数を返す関数
         * @return  Item1:スケーリング番号
         * @return  Item2:サンプル数
         */
        private Tuple<int, int> CheckNextFrameMode(int startIndex, ref int bitMode, ref bool isDiffMode, bool forceEncodeMode, CancellationToken cancellationToken)
        {
            // Decides how the frame at startIndex is coded and returns (scale index, sample
            // count). The mode comes back through bitMode (4, 5, or 10 for PCM) and isDiffMode,
            // with the codes left in the matching scratch field. The order tried is 4-bit
            // differential, then non-differential on 20 samples, then 5-bit differential, then
            // non-differential on 16, then PCM on 8, each shortened to what is left of the signal.
            // A forced call only tries the requested mode.
            int sampleCount;
            int voiceSampleCount = voiceData.PCM10BitVector.Length;
            int outBitMode = bitMode;
            bool outDiffMode = isDiffMode;
            // Cleared so the values left here describe this call only.
            _iD4Scaler = -1;
            _iD5Scaler = -1;
            _iND4Scaler = -1;
            _iND5Scaler = -1;


            // The window is 20 samples while more than 20 remain after startIndex, otherwise the
            // rest. Once startIndex is past the end, (-1, 0) is returned.
            if (startIndex + 20 < voiceSampleCount)
            {
                sampleCount = 20;
            }
            else
            {
                if (startIndex < voiceSampleCount)
                {
                    sampleCount = voiceSampleCount - startIndex;
                }
                else
                {
                    return Tuple.Create(-1, 0);
                }
            }

            if (startIndex == 0)
            {   /* 最初のデータの場合は、常に1音+差分 */
                // Having no earlier decoded sample, this first frame is predicted from 0x200
                // inside Encode.
                forceEncodeMode = true;
                outBitMode = 4;
                outDiffMode = true;
            }

            if (startIndex != 0 && voiceSampleCount - startIndex <= 20)
            {   /* 最後のデータの場合は、かならず5音+差分 */
                // This is the same condition that shortened the window above. Its window is later
                // cut to at most 16, so 17–20 leftover samples produce two closing 5-bit frames,
                // for example 16 and then 2.
                forceEncodeMode = true;
                outBitMode = 5;
                outDiffMode = true;
            }

            // PCM-only path, taken for a negative factor or for a forced request for mode 10.
            // outBitMode keeps the caller's mode unless the first- or last-frame rule replaced it.
            // PCM frames take 8 raw samples, or the rest.
            if ((_dSelectedFactor < 0) || (forceEncodeMode == true && outBitMode == 10))
            {
                if (startIndex + 8 < voiceSampleCount)
                {
                    sampleCount = 8;
                }
                else
                {
                    if (startIndex < voiceSampleCount)
                    {
                        sampleCount = voiceSampleCount - startIndex;
                    }
                }
                _pcmModeFrame = new short[sampleCount];
                Buffer.BlockCopy(voiceData.PCM10BitVector, startIndex * 2, _pcmModeFrame, 0, _pcmModeFrame.Length * 2);
                bitMode = 10;
                isDiffMode = false;
                return Tuple.Create(0, sampleCount);
            }

            // A window holding only 0x200 becomes a 4-bit non-differential frame of zero codes
            // decoding to 0x200, with scale 0, and Encode is not called. The check also runs on
            // forced calls, so a silent first or last window is not differential.
            bool isMuteFrame = true;
            for (int i = startIndex; i < startIndex + sampleCount; i++)
            {
                if (voiceData.PCM10BitVector[i] != 0x200)
                {
                    isMuteFrame = false;
                    break;
                }
            }
            if (isMuteFrame == true)
            {
                _nd4Encoded = new short[sampleCount];
                _nd4Decoded = Enumerable.Repeat((short)0x200, sampleCount).ToArray();
                bitMode = 4;
                isDiffMode = false;
                return Tuple.Create(0, sampleCount);
            }

            int forceEncode1ByteDiff = 0;

            // Tests whether the size so far plus this frame, projected onto the whole signal,
            // stays under the bound. With 800 after 2000 of 10000 samples, the left side is
            // 808×10000 = 8,080,000. A bound of 4500 gives 2016×4500 = 9,072,000, so the test
            // passes and the value becomes 5; a bound of 4000 gives 8,064,000, so it stays 0.
            if ((double)(_currentRomSize + 8) * (double)voiceSampleCount < (_decodedVector.Count + 16d) * _idealRomSizeUpperBond)
            {
                forceEncode1ByteDiff = 5;
            }

            //1 バイトエンコード 差分
            _d4Encoded = new short[sampleCount];
            _d4Decoded = new short[sampleCount];
            if (forceEncodeMode == false)
            {
                // forceEncode is (value < 5). Over budget the attempt is forced and, per Encode,
                // accepted whatever its error; under budget it must meet the threshold, so the
                // costlier modes below get a chance.
                _iD4Scaler = Encode(4, true, startIndex, sampleCount, ref _d4Encoded, ref _d4Decoded, forceEncode1ByteDiff < 5, cancellationToken);
            }
            else if (outBitMode == 4 & outDiffMode == true)
            {
                // Forced attempt for the first frame or for a rollback that asked for 4-bit
                // differential.
                _iD4Scaler = Encode(4, true, startIndex, sampleCount, ref _d4Encoded, ref _d4Decoded, true, cancellationToken);
            }
            if (_iD4Scaler != -1)
            {
                bitMode = 4;
                isDiffMode = true;
                return Tuple.Create(_iD4Scaler, sampleCount);
            }

            //1 バイトエンコード 非差分
            _nd4Encoded = new short[sampleCount];
            _nd4Decoded = new short[sampleCount];
            if (forceEncodeMode == false)
            {
                // Outside forced mode, 4-bit non-differential has to meet the threshold.
                _iND4Scaler = Encode(4, false, startIndex, sampleCount, ref _nd4Encoded, ref _nd4Decoded, false, cancellationToken);
            }
            else if (outBitMode == 4 && outDiffMode == false)
            {
                _iND4Scaler = Encode(4, false, startIndex, sampleCount, ref _nd4Encoded, ref _nd4Decoded, true, cancellationToken);
            }
            if (_iND4Scaler != -1)
            {
                bitMode = 4;
                isDiffMode = false;
                return Tuple.Create(_iND4Scaler, sampleCount);
            }

            // The 5-bit modes work on a 16-sample window, or the rest.
            if (startIndex + 16 < voiceSampleCount)
            {
                sampleCount = 16;
            }
            else
            {
                if (startIndex < voiceSampleCount)
                {
                    sampleCount = voiceSampleCount - startIndex;
                }
            }

            //2 バイトエンコード 差分
            _d5Encoded = new short[sampleCount];
            _d5Decoded = new short[sampleCount];
            if (forceEncodeMode == false)
            {
                // Both possible values (0 or 5) are below 10, so outside forced mode this 5-bit
                // differential attempt is made with forceEncode set.
                _iD5Scaler = Encode(5, true, startIndex, sampleCount, ref _d5Encoded, ref _d5Decoded, forceEncode1ByteDiff < 10, cancellationToken);
            }
            else if (outBitMode == 5 && outDiffMode == true)
            {
                _iD5Scaler = Encode(5, true, startIndex, sampleCount, ref _d5Encoded, ref _d5Decoded, true, cancellationToken);
            }
            if (_iD5Scaler != -1)
            {
                bitMode = 5;
                isDiffMode = true;
                return Tuple.Create(_iD5Scaler, sampleCount);
            }

            //2 バイトエンコード 非差分
            _nd5Encoded = new short[sampleCount];
            _nd5Decoded = new short[sampleCount];
            if (forceEncodeMode == false)
            {
                _iND5Scaler = Encode(5, false, startIndex, sampleCount, ref _nd5Encoded, ref _nd5Decoded, forceEncode1ByteDiff < 10, cancellationToken);
            }
            else if (outBitMode == 5 && outDiffMode == false)
            {
                // Unlike the other forced calls, this one passes false. The threshold still
                // applies, and a failure falls through to PCM.
                _iND5Scaler = Encode(5, false, startIndex, sampleCount, ref _nd5Encoded, ref _nd5Decoded, false, cancellationToken);
            }
            if (_iND5Scaler != -1)
            {
                bitMode = 5;
                isDiffMode = false;
                return Tuple.Create(_iND5Scaler, sampleCount);
            }

            // PCM fallback: 8 raw samples or the rest, scale 0, non-differential.
            if (startIndex + 8 < voiceSampleCount)
            {
                sampleCount = 8;
            }
            else
            {
                if (startIndex < voiceSampleCount)
                {
                    sampleCount = voiceSampleCount - startIndex;
                }
            }
            _pcmModeFrame = new short[sampleCount];
            Buffer.BlockCopy(voiceData.PCM10BitVector, startIndex * 2, _pcmModeFrame, 0, _pcmModeFrame.Length * 2);
            bitMode = 10;
            isDiffMode = false;
            return Tuple.Create(0, sampleCount);
        }

        // 行った動作
        // 信号の最初から最後までのフレームが1音+差分,7音+差分,20音(5音)+差分,ミュートフレーム,7音-差分,20音(5音)-差分
        // のどれが最適な符号化かどうかを集計し、サイズも計算する。
        // 符号化モードが前のフレームと異なる場合は、フレーム境界を移動して再符号化する。

        // 戻り値
        // フレーム数。framedataに符号化モードが入る
        private int CalculateFrameData(CancellationToken cancellationToken, IProgressHandler handler)
        {
            RangeProgressHandler handlerEncodeStep = new RangeProgressHandler(handler, 0, 100);
            // The previous-mode trackers only matter once a frame exists, because the rollback
            // test below requires a recorded frame.
            int lastBitMode = 4;
            int bitMode = 4;
            bool lastDiffFrame = true;
            bool isDiffFrame = true;
            int i = 0;
            handlerEncodeStep.ProgressChange(0);
            while (i < voiceData.PCM10BitVector.Length)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                // Non-forced choice for the window at i. It also overwrites bitMode and
                // isDiffFrame with the chosen mode.
                Tuple<int, int> eC = CheckNextFrameMode(i, ref bitMode, ref isDiffFrame, false, cancellationToken);

                if (_frameDatas.Count != 0)
                {
                    // On a mode change the boundary moves back two samples. The previous frame
                    // loses its last two samples and their entries in both lists, and the new mode
                    // is re-run, forced, from i - 2. For example, a 4-bit frame at 0–19 followed
                    // by a 5-bit choice at 20 becomes 0–17 plus a 16-sample 5-bit frame from 18.
                    // The resulting 18, 14 and 6 sample sizes are the ones whose closing word
                    // names the next mode when packed.
                    if (lastBitMode != bitMode || lastDiffFrame != isDiffFrame)
                    {
                        // Dropping the two decoded values leaves _decodedVector ending just before
                        // the new i, which the forced Encode needs as its predictor.
                        // _currentRomSize is unchanged, because the shortened frame still packs
                        // into eight words.
                        i -= 2;
                        _frameDatas[_frameDatas.Count - 1].FrameSize -= 2;
                        _tempEncodedVector.RemoveRange(_tempEncodedVector.Count - 2, 2);
                        _decodedVector.RemoveRange(_decodedVector.Count - 2, 2);
                        eC = CheckNextFrameMode(i, ref bitMode, ref isDiffFrame, true, cancellationToken);
                    }
                }

                lastBitMode = bitMode;
                lastDiffFrame = isDiffFrame;

                // Records the mode actually returned, which a forced re-run can still change; a
                // silent window, for instance, comes back as 4-bit non-differential.
                _frameDatas.Add(new FrameData(lastBitMode, lastDiffFrame) { StartIndex = i, FrameSize = eC.Item2, ScaleCode = eC.Item1 });


                // Must run straight after CheckNextFrameMode, because the scratch arrays it copies
                // are replaced by the next call.
                AppendDataToVector(lastBitMode, lastDiffFrame, cancellationToken);

                // Advancing by the returned size keeps frames contiguous. Progress is the share of
                // samples covered.
                i += eC.Item2;
                handlerEncodeStep.ProgressChange(i * 100 / voiceData.PCM10BitVector.Length);
            }

            return _frameDatas.Count;
        }

        /// <summary>
        /// Appends the chosen frame's codes to _tempEncodedVector and its reconstruction to
        /// _decodedVector, picking the scratch pair by mode and differential flag.
        /// </summary>
        private void AppendDataToVector(int bitMode, bool bCurrIsDiffMode, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }
            short[] tempEncoded;
            short[] tempDecoded;
            if (bitMode == 4)
            {
                tempEncoded = bCurrIsDiffMode == true ? _d4Encoded : _nd4Encoded;
                tempDecoded = bCurrIsDiffMode == true ? _d4Decoded : _nd4Decoded;
            }
            else if (bitMode == 5)
            {
                tempEncoded = bCurrIsDiffMode == true ? _d5Encoded : _nd5Encoded;
                tempDecoded = bCurrIsDiffMode == true ? _d5Decoded : _nd5Decoded;
            }
            else
            {
                // Any mode other than 4 or 5 is treated as PCM, whose raw samples serve as both
                // codes and reconstruction.
                tempEncoded = _pcmModeFrame;
                tempDecoded = _pcmModeFrame;
            }
            _tempEncodedVector.AddRange(tempEncoded);
            _decodedVector.AddRange(tempDecoded);
            // Adds 8 whatever the frame's length or mode.
            _currentRomSize += 8;
            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }
        }

        /// <summary>
        /// Packs _frameDatas and _tempEncodedVector into _encodedVector in three stages: the first
        /// frame, which opens with a mode word; the middle frames; and the last frame, which closes
        /// the stream. 4-bit codes pack five samples per two words and 5-bit codes four samples per
        /// two words, with half of the 6-bit scale in bits 10–12 of each word. A frame two samples
        /// short names the next frame's mode in its closing word. At least one frame must exist.
        /// </summary>
        private void SynthesizeEncodedFile(int frameCount, CancellationToken cancellationToken, IProgressHandler handler)
        {
            IncrementProgressHandler encodeFrameHandler = new IncrementProgressHandler(handler, _frameDatas.Count);

            ushort temp;
            ushort buff;
            short tempSample;
            int startIndex;
            FrameData curFrame = _frameDatas[0];
            FrameData nextFrame;
            // With a single frame, a placeholder fills nextFrame; the single-frame branches below
            // never read it.
            if (frameCount > 1)
            {
                nextFrame = _frameDatas[1];
            }
            else
            {
                nextFrame = new FrameData(4, true) { FrameSize = 0, ScaleCode = -1 };
            }

            startIndex = 0;
            // A PCM first frame opens with the header word 0xC0, followed by the samples as they
            // are.
            if (curFrame.BitMode == 10)
            {
                _encodedVector.Add(0xC0);
                if (frameCount > 1)
                {
                    // An 8-sample frame is followed by a frame of the same mode. A 6-sample frame,
                    // shortened by a rollback or inserted by refinement, ends with 0x3FF and a
                    // word of 0x10 combined with the next frame's mode code.
                    if (curFrame.FrameSize == 8)
                    {
                        for (int j = 0; j < curFrame.FrameSize; j++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            tempSample = _tempEncodedVector[startIndex + j];
                            _encodedVector.Add((ushort)tempSample);
                        }
                    }
                    else if (curFrame.FrameSize == 6)
                    {
                        for (int j = 0; j < curFrame.FrameSize; j++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            tempSample = _tempEncodedVector[startIndex + j];
                            _encodedVector.Add((ushort)tempSample);
                        }
                        _encodedVector.Add(0x3FF);
                        temp = 0x10;
                        // Mode codes: 4-bit 0xA0 differential and 0x20 non-differential, 5-bit
                        // 0xE0 and 0x60, PCM 0xC0. The two codes of each width differ only by
                        // 0x80.
                        tempSample = nextFrame.BitMode == 4 ? (short)(nextFrame.Differential ? 0xA0 : 0x20) : (nextFrame.BitMode == 5 ? (short)(nextFrame.Differential ? 0xE0 : 0x60) : (short)0xC0);
                        temp |= (ushort)tempSample;
                        _encodedVector.Add(temp);
                    }
                }
                else
                {
                    // A sole PCM frame ends with 0x3FF and a 0 word, the same closing that
                    // MakeRampUpDownTable writes.
                    for (int j = 0; j < curFrame.FrameSize; j++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        tempSample = _tempEncodedVector[startIndex + j];
                        _encodedVector.Add((ushort)tempSample);
                    }
                    _encodedVector.Add(0x3FF);
                    _encodedVector.Add(0x00);
                }
            }
            else if (curFrame.BitMode == 4)
            {
                // A 4-bit first frame opens with its own mode code as a header word.
                _encodedVector.Add((ushort)(curFrame.Differential == true ? 0xA0 : 0x20));
                if (frameCount > 1)
                {
                    // A first frame that is not the last is 20 samples, or 18 after a rollback;
                    // any other size writes only the header here.
                    if (curFrame.FrameSize == 20)
                    {
                        int i = 0;
                        while (i < curFrame.FrameSize)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            tempSample = _tempEncodedVector[startIndex];
                            // Sign-magnitude nibble: bit 3 is the sign and bits 0–2 the magnitude,
                            // so -3 becomes 0xB and 5 stays 0x5. Samples 0 and 1 fill bits 0–7 of
                            // the first word, and samples 2 and 3 the same bits of the second.
                            temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                            tempSample = _tempEncodedVector[startIndex + 1];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            temp |= (ushort)(tempSample << 4);

                            tempSample = _tempEncodedVector[startIndex + 2];
                            buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            buff |= (ushort)(tempSample << 4);

                            tempSample = _tempEncodedVector[startIndex + 4];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            // The fifth sample is split: its low two bits go to bits 8–9 of the
                            // first word, and its high two bits to bits 8–9 of the second.
                            temp |= (ushort)((tempSample & 0x03) << 8);
                            buff |= (ushort)((tempSample & 0x0C) << 6);

                            // The 6-bit scale is split the same way: bits 0–2 go to bits 10–12 of
                            // the first word, and bits 3–5 to bits 10–12 of the second. Scale 45
                            // (0b101101) adds 0x1400 to each word.
                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);

                            i += 5;
                            startIndex += 5;

                        }
                    }
                    else if (curFrame.FrameSize == 18)
                    {
                        int i = 0;
                        // An 18-sample frame packs three full groups (15 samples) and leaves 3 for
                        // the closing pair.
                        while (i < curFrame.FrameSize - 3)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            tempSample = _tempEncodedVector[startIndex];
                            temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                            tempSample = _tempEncodedVector[startIndex + 1];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            temp |= (ushort)(tempSample << 4);

                            tempSample = _tempEncodedVector[startIndex + 2];
                            buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            buff |= (ushort)(tempSample << 4);

                            tempSample = _tempEncodedVector[startIndex + 4];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            temp |= (ushort)((tempSample & 0x03) << 8);
                            buff |= (ushort)((tempSample & 0x0C) << 6);

                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);

                            i += 5;
                            startIndex += 5;
                        }
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                        temp |= (ushort)(tempSample << 4);

                        tempSample = _tempEncodedVector[startIndex + 2];
                        ushort buff2 = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        // In the closing pair, samples 15 and 16 fill the first word and sample 17
                        // the low nibble of the second. The next frame's mode code lands in bits
                        // 4–7, and bit 9 is set, which puts code 0x8 in the fifth-sample slot.
                        tempSample = nextFrame.BitMode == 4 ? (short)(nextFrame.Differential ? 0xA0 : 0x20) : (nextFrame.BitMode == 5 ? (short)(nextFrame.Differential ? 0xE0 : 0x60) : (short)0xC0);
                        buff2 |= (ushort)tempSample;
                        tempSample = (short)0x08;
                        buff2 |= (ushort)((tempSample & 0x0C) << 6);

                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff2 |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff2);

                    }
                }
                else
                {   /* フレームエンコード処理(流れるフレーム（最後のフレームが20音以外） 4bitモード)」のみになる*/
                    int remainder = curFrame.FrameSize % 5;
                    // Full 5-sample groups come first, then a tail chosen by the remainder. Every
                    // tail ends with at least one word whose low byte is 0x88, meaning code 0x8 in
                    // two sample slots, plus the scale.
                    int roundDown = curFrame.FrameSize - remainder;
                    int i = 0;
                    while (i < roundDown)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                        temp |= (ushort)(tempSample << 4);

                        tempSample = _tempEncodedVector[startIndex + 2];
                        buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = _tempEncodedVector[startIndex + 3];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                        buff |= (ushort)(tempSample << 4);

                        tempSample = _tempEncodedVector[startIndex + 4];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                        temp |= (ushort)((tempSample & 0x03) << 8);
                        buff |= (ushort)((tempSample & 0x0C) << 6);

                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);

                        i += 5;
                        startIndex += 5;
                    }

                    // No samples left: a pair with 0x88 in both words.
                    if (remainder == 0)
                    {
                        temp = buff = (ushort)(0x80 | 0x08);
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);
                    }
                    else if ((remainder % 2) == 0)
                    {
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                        temp |= (ushort)(tempSample << 4);
                        // Two leftovers fill the first word; the second word is the 0x88 closing
                        // word.
                        if (remainder == 2)
                        {
                            buff = (ushort)(0x80 | 0x08);
                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);
                        }
                        else
                        {
                            // Four leftovers fill both nibble pairs of one pair, and a 0x88 pair
                            // follows.
                            tempSample = _tempEncodedVector[startIndex + 2];
                            ushort buff2 = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            buff2 |= (ushort)(tempSample << 4);

                            // Non-differential frames also copy sample 3's code into the fifth
                            // slot, while differential frames leave it 0. Repeating a
                            // non-differential code rebuilds the same level, since that decoding
                            // ignores the previous value.
                            if (curFrame.Differential == true)
                            {
                                tempSample = 0;
                            }
                            else
                            {
                                tempSample = _tempEncodedVector[startIndex + 3];
                                tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                                temp |= (ushort)((tempSample & 0x03) << 8);
                                buff2 |= (ushort)((tempSample & 0x0C) << 6);
                            }

                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff2 |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff2);

                            temp = buff = (ushort)(0x80 | 0x08);
                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);
                        }
                    }
                    else if (remainder == 1) // remainder = 0,2,4では起こり得ない
                    {
                        // The single leftover code is written into both slots of the first word;
                        // the second word is the 0x88 closing word.
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = (short)temp;
                        temp |= (ushort)(tempSample << 4);

                        buff = (ushort)(0x80 | 0x08);
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);
                    }
                    else
                    {
                        // Three leftovers: samples 0–1 go in the first word and sample 2 in the
                        // second. Non-differential frames also copy sample 2's code into slot 3
                        // and the fifth slot, and then the 0x88 pair follows.
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                        temp |= (ushort)(tempSample << 4);

                        tempSample = _tempEncodedVector[startIndex + 2];
                        buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        if (curFrame.Differential == false)
                        {
                            tempSample = (short)buff;
                            buff |= (ushort)(tempSample << 4);
                            temp |= (ushort)((tempSample & 0x03) << 8);
                            buff |= (ushort)((tempSample & 0x0C) << 6);
                        }
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);

                        temp = buff = (ushort)(0x80 | 0x08);
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);
                    }

                }


            }
            // --------------------------------------------------------------------------------
            else if (curFrame.BitMode == 5)
            {
                // A 5-bit first frame opens with three words: 0xA0, then a pair holding only the
                // two scale halves. The second word of that pair also carries 0x200 and this
                // frame's own mode code, 0xE0 or 0x60.
                temp = 0;
                buff = (ushort)(curFrame.Differential == true ? 0xE0 | 0x200 : 0x60 | 0x200);

                temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                _encodedVector.Add((ushort)(0x80 | 0x20));
                _encodedVector.Add(temp);
                _encodedVector.Add(buff);

                if (frameCount > 1)
                {
                    // A 10-sample first frame packs two 4-sample groups, then the closing pair
                    // that names the next mode.
                    if (curFrame.FrameSize == 10 && startIndex == 0)
                    {
                        int i = 0;
                        while (i < curFrame.FrameSize - 2)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            tempSample = _tempEncodedVector[startIndex];
                            // 5-bit sign-magnitude field: bit 4 is the sign and bits 0–3 the
                            // magnitude, so -3 becomes 0x13. Two samples share a word at bits 0–4
                            // and 5–9, and the scale is split into bits 10–12 as in 4-bit frames.
                            temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                            tempSample = _tempEncodedVector[startIndex + 1];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                            temp |= (ushort)(tempSample << 5);

                            tempSample = _tempEncodedVector[startIndex + 2];
                            buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                            buff |= (ushort)(tempSample << 5);

                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);

                            i += 4;
                            startIndex += 4;
                        }
                        // Closing pair: the first word's low slot is 0x10 (sign bit, zero
                        // magnitude) and its high slot holds the next sample. The second word
                        // holds the last sample in its low slot and the next frame's mode code
                        // above it.
                        temp = 0x10;
                        tempSample = _tempEncodedVector[startIndex];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                        temp |= (ushort)(tempSample << 5);

                        tempSample = _tempEncodedVector[startIndex + 1];
                        ushort buff2 = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        tempSample = nextFrame.BitMode == 4 ? (short)(nextFrame.Differential ? 0xA0 : 0x20) : (nextFrame.BitMode == 5 ? (short)(nextFrame.Differential ? 0xE0 : 0x60) : (short)0xC0);
                        buff2 |= (ushort)tempSample;

                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff2 |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff2);

                    }
                    else if (curFrame.FrameSize == 16 || curFrame.FrameSize == 12)
                    {
                        // 16 or 12 samples fill whole 4-sample groups and carry no mode word.
                        int i = 0;
                        while (i < curFrame.FrameSize)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            tempSample = _tempEncodedVector[startIndex];
                            temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                            tempSample = _tempEncodedVector[startIndex + 1];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                            temp |= (ushort)(tempSample << 5);

                            tempSample = _tempEncodedVector[startIndex + 2];
                            buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                            buff |= (ushort)(tempSample << 5);

                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);

                            i += 4;
                            startIndex += 4;
                        }
                    }
                    else if (curFrame.FrameSize == 14 || curFrame.FrameSize == 10)
                    {
                        // 14 samples (16 shortened by two) or 10 samples: whole groups up to two
                        // before the end, then the mode-naming closing pair.
                        int i = 0;
                        while (i < curFrame.FrameSize - 2)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            tempSample = _tempEncodedVector[startIndex];
                            temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                            tempSample = _tempEncodedVector[startIndex + 1];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                            temp |= (ushort)(tempSample << 5);

                            tempSample = _tempEncodedVector[startIndex + 2];
                            buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                            buff |= (ushort)(tempSample << 5);

                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);

                            i += 4;
                            startIndex += 4;
                        }
                        temp = 0x10;
                        tempSample = _tempEncodedVector[startIndex];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                        temp |= (ushort)(tempSample << 5);

                        tempSample = _tempEncodedVector[startIndex + 1];
                        ushort buff2 = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        tempSample = nextFrame.BitMode == 4 ? (short)(nextFrame.Differential ? 0xA0 : 0x20) : (nextFrame.BitMode == 5 ? (short)(nextFrame.Differential ? 0xE0 : 0x60) : (short)0xC0);
                        buff2 |= (ushort)tempSample;

                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff2 |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff2);
                    }
                }
                else
                {

                    // フレームエンコード処理(流れるフレーム 5bitモード)」のみ
                    int remainder = curFrame.FrameSize % 4;
                    // A single 5-bit frame packs full 4-sample groups, then a tail by remainder.
                    // Its closing words carry 0x210, which is code 0x10 in both slots.
                    int roundDown = curFrame.FrameSize - remainder;
                    int i = 0;
                    while (i < roundDown)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                        temp |= (ushort)(tempSample << 5);

                        tempSample = _tempEncodedVector[startIndex + 2];
                        buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        tempSample = _tempEncodedVector[startIndex + 3];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                        buff |= (ushort)(tempSample << 5);

                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);

                        i += 4;
                        startIndex += 4;
                    }

                    // No samples left: a pair with 0x210 in both words.
                    if (remainder == 0)
                    {
                        temp = buff = (ushort)(0x200 | 0x10);
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);
                    }
                    else if ((remainder % 2) == 0)
                    {
                        // Two leftovers fill the first word; the second word is the 0x210 closing
                        // word.
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                        temp |= (ushort)(tempSample << 5);
                        if (remainder == 2)
                        {
                            buff = (ushort)(0x200 | 0x10);
                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);
                        }
                        else
                        {
                            tempSample = _tempEncodedVector[startIndex + 2];
                            ushort buff2 = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                            buff2 |= (ushort)(tempSample << 5);

                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff2 |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff2);

                            temp = buff = (ushort)(0x200 | 0x10);
                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);
                        }
                    }
                    else if (remainder == 1)
                    {
                        // One leftover: non-differential frames duplicate its code into the second
                        // slot, while differential frames leave that slot 0.
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        if (curFrame.Differential == false)
                        {
                            tempSample = (short)temp;
                            temp |= (ushort)(tempSample << 5);
                        }

                        buff = (ushort)(0x200 | 0x10);
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);
                    }
                    else
                    {
                        // Three leftovers: samples 0–1 go in the first word and sample 2 in the
                        // second. Non-differential frames duplicate sample 2 into its upper slot,
                        // and then the 0x210 pair follows.
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                        temp |= (ushort)(tempSample << 5);

                        tempSample = _tempEncodedVector[startIndex + 2];
                        ushort buff2 = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        if (curFrame.Differential == false)
                        {
                            tempSample = (short)buff2;
                            buff2 |= (ushort)(tempSample << 5);
                        }

                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff2 |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff2);

                        temp = buff = (ushort)(0x200 | 0x10);
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);
                    }

                }
            }

            // --------------------------------------------------------------------
            curFrame = nextFrame;

            // Progress counts frames, and the first frame is one step.
            encodeFrameHandler.ProgressChange(1);
            // Middle frames get no header word. They are expected at 20 or 18 samples for 4-bit,
            // 16 or 14 for 5-bit, and 8 or 6 for PCM; a middle frame of any other size adds no
            // words.
            for (int frameIndex = 1; frameIndex < (frameCount - 1); ++frameIndex)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                // Packing starts at the frame's recorded StartIndex, so _frameDatas and
                // _tempEncodedVector must agree on sample positions.
                startIndex = _frameDatas[frameIndex].StartIndex;
                nextFrame = _frameDatas[frameIndex + 1];
                if (curFrame.BitMode == 10)
                {
                    if (curFrame.FrameSize == 8)
                    {
                        for (int j = 0; j < curFrame.FrameSize; j++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            // Raw samples of 0x3FF or more are written as 0x3FE. Within these PCM
                            // frames, only the words written after the samples can therefore equal
                            // 0x3FF.
                            tempSample = _tempEncodedVector[startIndex + j] >= 0x3FF ? (short)0x3FE : _tempEncodedVector[startIndex + j];
                            _encodedVector.Add((ushort)tempSample);
                        }
                    }
                    else if (curFrame.FrameSize == 6)
                    {
                        for (int j = 0; j < curFrame.FrameSize; j++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            tempSample = _tempEncodedVector[startIndex + j] >= 0x3FF ? (short)0x3FE : _tempEncodedVector[startIndex + j];
                            _encodedVector.Add((ushort)tempSample);
                        }
                        // As in the first frame, a 6-sample PCM frame closes with 0x3FF and 0x10
                        // combined with the next frame's mode code.
                        _encodedVector.Add(0x3FF);
                        temp = 0x10;
                        tempSample = nextFrame.BitMode == 4 ? (short)(nextFrame.Differential ? 0xA0 : 0x20) : (nextFrame.BitMode == 5 ? (short)(nextFrame.Differential ? 0xE0 : 0x60) : (short)0xC0);
                        temp |= (ushort)tempSample;
                        _encodedVector.Add(temp);
                    }
                }
                else if (curFrame.BitMode == 4)
                {
                    // Middle 4-bit frames use the same five-samples-per-two-words layout: 20
                    // samples in four groups, or 18 closing with the mode-naming pair.
                    if (curFrame.FrameSize == 20)
                    {
                        int i = 0;
                        while (i < curFrame.FrameSize)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            tempSample = _tempEncodedVector[startIndex];
                            temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                            tempSample = _tempEncodedVector[startIndex + 1];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            temp |= (ushort)(tempSample << 4);

                            tempSample = _tempEncodedVector[startIndex + 2];
                            buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            buff |= (ushort)(tempSample << 4);

                            tempSample = _tempEncodedVector[startIndex + 4];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            temp |= (ushort)((tempSample & 0x03) << 8);
                            buff |= (ushort)((tempSample & 0x0C) << 6);

                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);

                            i += 5;
                            startIndex += 5;
                        }
                    }
                    else if (curFrame.FrameSize == 18)
                    {
                        int i = 0;
                        while (i < curFrame.FrameSize - 3)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            tempSample = _tempEncodedVector[startIndex];
                            temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                            tempSample = _tempEncodedVector[startIndex + 1];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            temp |= (ushort)(tempSample << 4);

                            tempSample = _tempEncodedVector[startIndex + 2];
                            buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            buff |= (ushort)(tempSample << 4);

                            tempSample = _tempEncodedVector[startIndex + 4];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            temp |= (ushort)((tempSample & 0x03) << 8);
                            buff |= (ushort)((tempSample & 0x0C) << 6);

                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);

                            i += 5;
                            startIndex += 5;
                        }
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                        temp |= (ushort)(tempSample << 4);

                        tempSample = _tempEncodedVector[startIndex + 2];
                        ushort buff2 = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = nextFrame.BitMode == 4 ? (short)(nextFrame.Differential ? 0xA0 : 0x20) : (nextFrame.BitMode == 5 ? (short)(nextFrame.Differential ? 0xE0 : 0x60) : (short)0xC0);
                        buff2 |= (ushort)tempSample;
                        tempSample = (short)0x08;
                        buff2 |= (ushort)((tempSample & 0x0C) << 6);

                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff2 |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff2);

                    }
                }
                else if (curFrame.BitMode == 5)
                {
                    // Middle 5-bit frames hold 16 samples in four groups, or 14 samples closing
                    // with the mode-naming pair.
                    if (curFrame.FrameSize == 16)
                    {
                        int i = 0;
                        while (i < curFrame.FrameSize)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            tempSample = _tempEncodedVector[startIndex];
                            temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                            tempSample = _tempEncodedVector[startIndex + 1];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                            temp |= (ushort)(tempSample << 5);

                            tempSample = _tempEncodedVector[startIndex + 2];
                            buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                            buff |= (ushort)(tempSample << 5);

                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);

                            i += 4;
                            startIndex += 4;
                        }
                    }
                    else if (curFrame.FrameSize == 14)
                    {
                        int i = 0;
                        while (i < curFrame.FrameSize - 2)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            tempSample = _tempEncodedVector[startIndex];
                            temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                            tempSample = _tempEncodedVector[startIndex + 1];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                            temp |= (ushort)(tempSample << 5);

                            tempSample = _tempEncodedVector[startIndex + 2];
                            buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                            buff |= (ushort)(tempSample << 5);

                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);

                            i += 4;
                            startIndex += 4;
                        }
                        temp = 0x10;
                        tempSample = _tempEncodedVector[startIndex];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                        temp |= (ushort)(tempSample << 5);

                        tempSample = _tempEncodedVector[startIndex + 1];
                        ushort buff2 = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        tempSample = nextFrame.BitMode == 4 ? (short)(nextFrame.Differential ? 0xA0 : 0x20) : (nextFrame.BitMode == 5 ? (short)(nextFrame.Differential ? 0xE0 : 0x60) : (short)0xC0);
                        buff2 |= (ushort)tempSample;

                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff2 |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff2);
                    }
                }
                curFrame = nextFrame;
                encodeFrameHandler.ProgressChange(1);
            }

            // The last frame is packed only when there are two or more frames; it closes the
            // stream instead of naming a next mode.
            if (frameCount >= 2)
            {

                startIndex = _frameDatas[frameCount - 1].StartIndex;

                if (curFrame.BitMode == 10)
                {
                    for (int j = 0; j < curFrame.FrameSize; j++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        // A last PCM frame caps its samples at 0x3FE, then closes with 0x3FF and
                        // 0.
                        tempSample = _tempEncodedVector[startIndex + j] >= 0x3FF ? (short)0x3FE : _tempEncodedVector[startIndex + j];
                        _encodedVector.Add((ushort)tempSample);
                    }
                    _encodedVector.Add(0x3FF);
                    _encodedVector.Add(0);
                }
                else if (curFrame.BitMode == 4)
                {
                    // Same remainder-driven tail as a single 4-bit frame. A 17-sample last frame
                    // packs 15 samples in three groups, then its two leftovers in a word followed
                    // by the 0x88 word.
                    int remainder = curFrame.FrameSize % 5;
                    int roundDown = curFrame.FrameSize - remainder;
                    int i = 0;
                    while (i < roundDown)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                        temp |= (ushort)(tempSample << 4);

                        tempSample = _tempEncodedVector[startIndex + 2];
                        buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = _tempEncodedVector[startIndex + 3];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                        buff |= (ushort)(tempSample << 4);

                        tempSample = _tempEncodedVector[startIndex + 4];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                        temp |= (ushort)((tempSample & 0x03) << 8);
                        buff |= (ushort)((tempSample & 0x0C) << 6);

                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);

                        i += 5;
                        startIndex += 5;
                    }


                    if (remainder == 0)
                    {
                        temp = buff = (ushort)(0x80 | 0x08);
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);
                    }
                    else if ((remainder % 2) == 0)
                    {
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                        temp |= (ushort)(tempSample << 4);
                        if (remainder == 2)
                        {
                            buff = (ushort)(0x80 | 0x08);
                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);
                        }
                        else
                        {
                            tempSample = _tempEncodedVector[startIndex + 2];
                            ushort buff2 = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                            buff2 |= (ushort)(tempSample << 4);

                            if (curFrame.Differential == true)
                            {
                                tempSample = 0;
                            }
                            else
                            {
                                tempSample = _tempEncodedVector[startIndex + 3];
                                tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                                temp |= (ushort)((tempSample & 0x03) << 8);
                                buff2 |= (ushort)((tempSample & 0x0C) << 6);
                            }

                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff2 |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff2);

                            temp = buff = (ushort)(0x80 | 0x08);
                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);
                        }
                    }
                    else if (remainder == 1)
                    {
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = (short)temp;
                        temp |= (ushort)(tempSample << 4);

                        buff = (ushort)(0x80 | 0x08);
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);
                    }
                    else
                    {
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x0F) | 0x08) : (short)(tempSample & 0x0F);
                        temp |= (ushort)(tempSample << 4);

                        tempSample = _tempEncodedVector[startIndex + 2];
                        buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x0F) | 0x08) : (ushort)(tempSample & 0x0F);
                        if (curFrame.Differential == false)
                        {
                            tempSample = (short)buff;
                            buff |= (ushort)(tempSample << 4);
                            temp |= (ushort)((tempSample & 0x03) << 8);
                            buff |= (ushort)((tempSample & 0x0C) << 6);
                        }
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);

                        temp = buff = (ushort)(0x80 | 0x08);
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);
                    }
                }
                else if (curFrame.BitMode == 5)
                {
                    // Same tail as a single 5-bit frame. A 7-sample last frame packs one group of
                    // 4, then three leftovers and the 0x210 pair.
                    int remainder = curFrame.FrameSize % 4;
                    int roundDown = curFrame.FrameSize - remainder;
                    int i = 0;
                    while (i < roundDown)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                        temp |= (ushort)(tempSample << 5);

                        tempSample = _tempEncodedVector[startIndex + 2];
                        buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        tempSample = _tempEncodedVector[startIndex + 3];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                        buff |= (ushort)(tempSample << 5);

                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);

                        i += 4;
                        startIndex += 4;
                    }

                    if (remainder == 0)
                    {
                        temp = buff = (ushort)(0x200 | 0x10);
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);
                    }
                    else if (remainder % 2 == 0)
                    {
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                        temp |= (ushort)(tempSample << 5);
                        if (remainder == 2)
                        {
                            buff = (ushort)(0x200 | 0x10);
                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);
                        }
                        else
                        {
                            tempSample = _tempEncodedVector[startIndex + 2];
                            ushort buff2 = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                            tempSample = _tempEncodedVector[startIndex + 3];
                            tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                            buff2 |= (ushort)(tempSample << 5);

                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff2 |= (ushort)((curFrame.ScaleCode & 0x38) << 7);

                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff2);

                            temp = buff = (ushort)(0x200 | 0x10);
                            temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                            buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                            _encodedVector.Add(temp);
                            _encodedVector.Add(buff);
                        }
                    }
                    else if (remainder == 1)
                    {
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        if (curFrame.Differential == false)
                        {
                            tempSample = (short)temp;
                            temp |= (ushort)(tempSample << 5);
                        }

                        buff = (ushort)(0x200 | 0x10);
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);
                    }
                    else
                    {
                        tempSample = _tempEncodedVector[startIndex];
                        temp = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        tempSample = _tempEncodedVector[startIndex + 1];
                        tempSample = (tempSample < 0) ? (short)(((-tempSample) & 0x1F) | 0x10) : (short)(tempSample & 0x1F);
                        temp |= (ushort)(tempSample << 5);

                        tempSample = _tempEncodedVector[startIndex + 2];
                        buff = (tempSample < 0) ? (ushort)(((-tempSample) & 0x1F) | 0x10) : (ushort)(tempSample & 0x1F);
                        if (curFrame.Differential == false)
                        {
                            tempSample = (short)buff;
                            buff |= (ushort)(tempSample << 5);
                        }
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);

                        temp = buff = (ushort)(0x200 | 0x10);
                        temp |= (ushort)((curFrame.ScaleCode & 0x07) << 10);
                        buff |= (ushort)((curFrame.ScaleCode & 0x38) << 7);
                        _encodedVector.Add(temp);
                        _encodedVector.Add(buff);
                    }
                }
                encodeFrameHandler.ProgressChange(1);
            }

        }

        /// <summary>
        /// Spends spare size by replacing two neighbouring coded frames with runs of raw PCM frames
        /// covering the same samples. Frames are visited in order of their mean normalized error. A
        /// candidate is skipped if it is PCM, is the first frame, lacks two frames after it,
        /// overlaps an earlier replacement, or has a merged length absent from
        /// REFINE_APPENDING_DATA_SETTING. The loop stops at targetRomSize - 33 or when candidates
        /// run out.
        /// </summary>
        private void ReEnocdeLargestNormalizeErrorFrame(int targetRomSize, CancellationToken cancellationToken, IProgressHandler handler)
        {
            List<NormalizedErrorFrame> normalErrorFrames = new List<NormalizedErrorFrame>();
            // Marks samples already inside a replacement window; sized to the sample count after
            // frame selection.
            bool[] frameFlag = new bool[_tempEncodedVector.Count];
            int curIndex = 0;
            foreach (FrameData curFrame in _frameDatas)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                double curFrameSum = 0d;
                int invalidNormalErrorCount = 0;
                for (int i = 0; i < curFrame.FrameSize; i++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    // Samples marked -1 (exactly at 0x200) are left out of the average.
                    if (_normalizedError[curIndex + i] < 0)
                        invalidNormalErrorCount++;
                    else
                        curFrameSum += _normalizedError[curIndex + i];
                }
                curFrameSum /= curFrame.FrameSize - invalidNormalErrorCount;
                // curIndex is the running sum of frame sizes, so it equals this frame's StartIndex
                // because frames are contiguous.
                NormalizedErrorFrame curErrorFrame = new NormalizedErrorFrame() { NormalError = curFrameSum, StartIndex = curIndex };
                normalErrorFrames.Add(curErrorFrame);

                
                curIndex += curFrame.FrameSize;
            }
            // Ordered by NormalizedErrorFrame's own comparison, and candidates are taken in that
            // order.
            normalErrorFrames.Sort();
            int count = 0;
            // Keeps 33 below the target. needRomSize is the remaining growth allowed and serves as
            // the progress denominator.
            int expectedRomSize = targetRomSize - 33;
            int needRomSize = expectedRomSize - _currentRomSize;
            int initRomSize = _currentRomSize;
            IProgressHandler refinedwStepHandler;
            // With nothing to spend, the loop below does not run, and progress goes to a handler
            // that reports nothing.
            if (needRomSize <= 0)
            {
                refinedwStepHandler = new NullProgressHandler();
            }
            else
            {
                refinedwStepHandler = new RangeProgressHandler(handler, 0, 100);
            }
            while (_currentRomSize < expectedRomSize && count < normalErrorFrames.Count)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                int index = -1;
                // Finds the frame now starting at the candidate's position. Earlier replacements
                // keep later StartIndex values valid because they swap samples one for one.
                for (int i = 0; i < _frameDatas.Count; i++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    if (_frameDatas[i].StartIndex == normalErrorFrames[count].StartIndex)
                    {
                        index = i;
                    }
                }
                // The candidate needs a frame before it and two after it: the one merged into the
                // window and one more that follows the window.
                if (index + 2 > _frameDatas.Count - 1 || index == -1 || index - 1 < 0 || _frameDatas[index].BitMode == 10)
                {
                    count++;
                    continue;
                }

                FrameData appendingData = _frameDatas[index + 1];
                FrameData preData = _frameDatas[index];

                int startIndex = normalErrorFrames[count].StartIndex;
                int totalFrameSize;
                bool is4BitTo5BitChanged = false;
                // A preceding frame of the same mode that is still full size (20 for 4-bit, 16 for
                // 5-bit) will now be followed by a mode change. It gives up two samples: the
                // window starts two earlier and grows by two, matching the 18 and 14 sizes that
                // carry a next-mode word.
                if (_frameDatas[index - 1].BitMode == preData.BitMode && _frameDatas[index - 1].Differential == preData.Differential)
                {
                    if ((preData.BitMode == 4 && _frameDatas[index - 1].FrameSize == 20) || (preData.BitMode == 5 && _frameDatas[index - 1].FrameSize == 16))
                    {	//先頭のサンプル数が4および5ビットモードでいつもと違う場合
                        // 00000 00000 00000 0 -> 00000 00000 00000 00000 の時サンプル数が増えるので、rampUpDownTableが正しく登録されなくなるので、その分付け足さなくてはならない。
                        startIndex -= 2;
                        totalFrameSize = preData.FrameSize + appendingData.FrameSize + 2;
                        is4BitTo5BitChanged = true;
                    }
                    else
                        totalFrameSize = preData.FrameSize + appendingData.FrameSize;

                }
                else
                    totalFrameSize = preData.FrameSize + appendingData.FrameSize;

                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }


                // Skips windows that touch samples an earlier replacement already covers.
                bool containInvalidFrame = false;
                for (int i = 0; i < totalFrameSize; i++)
                {
                    if (frameFlag[startIndex + i])
                    {
                        containInvalidFrame = true;
                        break;
                    }
                }
                if (containInvalidFrame)
                {
                    count++;
                    continue;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // Proceeds only when the table can split the total into 8- and 6-sample frames.
                // For example, 20 + 16 = 36 is skipped, while 18 + 16 = 34 becomes two 8-sample
                // and three 6-sample frames.
                if (!REFINE_APPENDING_DATA_SETTING.ContainsKey(totalFrameSize))
                {
                    count++;
                    continue;
                }

                // Decoded value of the window's last sample, read before removal; the frame after
                // the window was predicted from it.
                short previousDecodedData = _decodedVector[startIndex + totalFrameSize - 1];
                if (is4BitTo5BitChanged)
                {
                    // The preceding frame is shortened only now, once replacement is certain.
                    _frameDatas[index - 1].FrameSize -= 2;
                }

                // Removes the window's samples from both lists and its two frames. Size drops by
                // 16 and the count by 2 before each inserted PCM frame adds 8 and 1.
                _tempEncodedVector.RemoveRange(startIndex, totalFrameSize);
                _decodedVector.RemoveRange(startIndex, totalFrameSize);
                _frameDatas.RemoveRange(index, 2);
                _currentRomSize -= 16;
                _iFrameCount -= 2;
                Tuple<int, int> bitDifferentialDataSetting = REFINE_APPENDING_DATA_SETTING[totalFrameSize];


                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // Inserts the 8-sample PCM frames, then the 6-sample ones. Each call advances
                // startIndex past the inserted samples and index past the inserted frames.
                // Afterwards startIndex is the window's end and index points at the frame that
                // followed the window.
                RefineAppendingData(bitDifferentialDataSetting.Item1, 8, ref startIndex, ref index);

                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                RefineAppendingData(bitDifferentialDataSetting.Item2, 6, ref startIndex, ref index);

                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // The following differential frame predicts from the sample just before it. The
                // last PCM sample is overwritten with the old decoded value so that frame still
                // rebuilds as it was encoded.
                if (_frameDatas[index].Differential)
                {
                    _decodedVector[startIndex - 1] = previousDecodedData;
                    _tempEncodedVector[startIndex - 1] = previousDecodedData;
                }

                // Marks the whole window, from startIndex - totalFrameSize to startIndex - 1.
                for (int i = 0; i < totalFrameSize; i++)
                {
                    frameFlag[startIndex - 1 - i] = true;
                }

                count++;
                // Progress is the share of needRomSize gained so far.
                refinedwStepHandler.ProgressChange((_currentRomSize - initRomSize) * 100 / needRomSize);
            }
        }

        /// <summary>
        /// Inserts count PCM frames of size samples each, taken from the original input starting at
        /// the sample index.
        /// </summary>
        private void RefineAppendingData(int count, int size, ref int indexOfSampleNeedRefine, ref int indexOfFrameNeedRefine)
        {
            for (int i = 0; i < count; ++i)
            {
                short[] curData = new short[size];
                Buffer.BlockCopy(voiceData.PCM10BitVector, indexOfSampleNeedRefine * 2, curData, 0, curData.Length * 2);
                // One array serves as both codes and decoded values, because a PCM frame decodes
                // to its own samples.
                RefineAppendingData(curData, curData, 0, 10, false, size, ref indexOfSampleNeedRefine, ref indexOfFrameNeedRefine);
            }
        }

        /// <summary>
        /// Inserts one frame at frameStartIndex and its samples at startIndex in both lists, then
        /// adds 8 to the size and 1 to the frame count. Finally it advances both refs past what it
        /// inserted, so consecutive calls lay frames end to end.
        /// </summary>
        private void RefineAppendingData(IList<short> encoded, IList<short> decoded, int scaleCode, int bitMode, bool differential, int sampleCount, ref int startIndex, ref int frameStartIndex)
        {
            _frameDatas.Insert(frameStartIndex, new FrameData(bitMode, differential) { StartIndex = startIndex, FrameSize = sampleCount, ScaleCode = scaleCode });
            for (int i = startIndex; i < startIndex + sampleCount; ++i)
            {
                _tempEncodedVector.Insert(i, encoded[i - startIndex]);
                _decodedVector.Insert(i, decoded[i - startIndex]);
            }
            _currentRomSize += 8;
            _iFrameCount++;
            startIndex = startIndex + sampleCount;
            frameStartIndex = frameStartIndex + 1;
        }

        /// <summary>
        /// Reads the flag under the same lock that Dispose takes.
        /// </summary>
        protected bool Disposed
        {
            get
            {
                lock (this)
                {
                    return _mDisposed;
                }
            }
        }

        /// <summary>
        /// Runs Cleanup once; later calls find the flag set and do nothing. Finalization is
        /// suppressed because Cleanup has already run.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                if (_mDisposed == false)
                {
                    Cleanup();
                    _mDisposed = true;
                    GC.SuppressFinalize(this);
                }
            }
        }
        
        /// <summary>
        /// Drops the scratch arrays and clears and nulls the lists. Encoding cannot run on this
        /// instance afterwards, because every pass dereferences those lists.
        /// </summary>
        protected virtual void Cleanup()
        {
            _d4Encoded = null;
            _nd4Encoded = null;
            _d5Encoded = null;
            _nd5Encoded = null;
            _d4Decoded = null;
            _nd4Decoded = null;
            _d5Decoded = null;
            _nd5Decoded = null;
            _pcmModeFrame = null;
            if (_encodedVector != null)
            {
                _encodedVector.Clear();
                _encodedVector = null;
            }

            if (_muteCountVector != null)
            {
                _muteCountVector.Clear();
                _muteCountVector = null;
            }

            if (_tempEncodedVector != null)
            {
                _tempEncodedVector.Clear();
                _tempEncodedVector = null;
            }

            if (_decodedVector != null)
            {
                _decodedVector.Clear();
                _decodedVector = null;
            }

            if (_frameDatas != null)
            {
                _frameDatas.Clear();
                _frameDatas = null;
            }

        }

        /// <summary>
        /// Cleanup path for instances that were never disposed.
        /// </summary>
        ~NY5EncoderNoQio()
        {
            Cleanup();
        }
    }
}
