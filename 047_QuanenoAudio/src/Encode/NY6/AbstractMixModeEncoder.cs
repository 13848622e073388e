/*
 * Splits a sample buffer at quiet frames into segments with alternating encoding factors, aiming
 * for an estimated ROM size close to a per-factor target, and returns each segment with its
 * factor. Encode runs SignalAnalysis to get per-frame volume, zero-crossing and last-sample data,
 * then calls SelcetSplitAdddress. That method loosens its quiet-frame thresholds until the plan's
 * estimated size is within the factor's Error of the target. If no plan is found, Encode walks
 * down a chain of factors; if one is found, it compares it with one neighbouring factor's plan.
 * Subclasses supply the per-segment size formula, its UnitBit multiplier, the target and the
 * segment length limit.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Quaneno.Audio.Encode.NY6
{
    /// <summary>
    /// Mix模式编码抽象类
    /// </summary>
    internal abstract class AbstractMixModeEncoder
    {
        /// <summary>
        /// Each row holds, in constructor order: TargetBitScale, the three values used by
        /// GetShiftTime, AverageFrames, Error and Mode. Sample count × TargetBitScale / 100 is the
        /// base of each subclass's target. Error is the accepted per-mille mismatch. Mode false
        /// alternates Adpcm4 and Adpcm5 segments; true alternates Adpcm5 and PCM_8_Intergt. Every
        /// lookup uses the indexer, so a factor missing from this table throws
        /// KeyNotFoundException.
        /// </summary>
        internal Dictionary<VoiceEncodingFactor, VoiceEncodingFactorConstant> ConstantCollection =
                new Dictionary<VoiceEncodingFactor, VoiceEncodingFactorConstant>()
                {
                    {VoiceEncodingFactor.ADPCM_4   , new VoiceEncodingFactorConstant( 400,50,80,1,0  ,0  ,false)},
                    {VoiceEncodingFactor.Mix_5_4   , new VoiceEncodingFactorConstant( 404,50,80,1,5  ,19 ,false)},
                    {VoiceEncodingFactor.Mix_18_4  , new VoiceEncodingFactorConstant( 412,70,100,1,10 ,18 ,false)},
                    {VoiceEncodingFactor.Mix_28_4  , new VoiceEncodingFactorConstant( 424,70,100,1,10 ,28 ,false)},
                    {VoiceEncodingFactor.Mix_27_4  , new VoiceEncodingFactorConstant( 436,70,100,1,15 ,27 ,false)},
                    {VoiceEncodingFactor.Mix_33_4  , new VoiceEncodingFactorConstant( 452,70,100,1,15 ,33 ,false)},
                    {VoiceEncodingFactor.Mix_32_4  , new VoiceEncodingFactorConstant( 468,70,100,1,24 ,32 ,false)},
                    {VoiceEncodingFactor.Mix_30_4  , new VoiceEncodingFactorConstant( 484,50,80,1,25 ,30 ,false)},
                    {VoiceEncodingFactor.ADPCM_5   , new VoiceEncodingFactorConstant( 500,20,30,2,0  ,36 ,false)},
                    {VoiceEncodingFactor.Mix_38_5  , new VoiceEncodingFactorConstant( 520,20,30,2,26 ,38 ,true)},
                    {VoiceEncodingFactor.Mix_37_5  , new VoiceEncodingFactorConstant( 540,20,30,2,15 ,37 ,true)},
                    {VoiceEncodingFactor.Mix_38_50 , new VoiceEncodingFactorConstant( 560,20,30,2,21 ,38 ,true)},
                };
        /// <summary>
        /// Mix码表失败阙值
        /// </summary>
        private const double MIN_WAVE_LENGTH = 60;
        /// <summary>
        /// 帧尺寸（1帧=32采样点）
        /// </summary>
        private const int FRAME_SIZE = 32;
        /// <summary>
        /// NY6语音编码器
        /// </summary>
        protected NY6VoiceEncoder Encoder;
        /// <summary>
        /// 目标语音ROM大小
        /// </summary>
        protected internal abstract int GetTargetROMSize(List<Tuple<int, VoiceEncodingFactor>> splits);
        /// <summary>
        /// 目标RomSize单位比特
        /// </summary>
        protected abstract byte UnitBit { get; }
        /// <summary>
        /// 最大数量
        /// </summary>
        protected abstract int MaxCount { get; }
        /// <summary>
        /// 构造方法
        /// </summary>
        protected AbstractMixModeEncoder(NY6VoiceEncoder encoder)
        {
            Encoder = encoder;
        }
        /// <summary>
        /// 返回最佳mix表分割编码
        /// </summary>
        /// <param name="source">音频源</param>
        /// <param name="factor">初始化编码因子</param>
        /// <param name="cancellationToken">中断令牌</param>
        /// <returns>最小ROM编码序列</returns>
        internal List<Tuple<VoiceEncodingFactor, short[]>> Encode(EncodeAudioSource source, VoiceEncodingFactor factor, CancellationToken cancellationToken)
        {
            // An empty list means failure: the clip is shorter than 0.6 s (SignalAnalysis sets OK
            // false), or no factor on the fallback chain yields split points.
            var results = new List<Tuple<VoiceEncodingFactor, short[]>>();
            var result = SignalAnalysis(source);

            if (!result.OK)
                return results;

            // Seeded with an empty split list so the loop body runs at least once. Each pass
            // either moves lastfactor down the chain and retries, or returns.
            var selcetSplitAdddressResult = new Tuple<VoiceEncodingFactor, List<int>>(VoiceEncodingFactor.Adpcm4, new List<int>());
            VoiceEncodingFactor lastfactor = factor;
            var isDonwgrade = false;
            while (selcetSplitAdddressResult.Item2.Count == 0)
            {
                // Cancellation surfaces as a FaultException carrying CANCEL_ENCODING.
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                selcetSplitAdddressResult = SelcetSplitAdddress(source.Format, result, lastfactor, cancellationToken);

                if (selcetSplitAdddressResult.Item2.Count == 0)
                {
                    // No plan for this factor, so step down a fixed fallback chain, e.g. Mix_33_4
                    // → Mix_27_4 → Mix_28_4 → Mix_18_4 → Mix_5_4. Factors without a case (Mix_5_4,
                    // ADPCM_4, ADPCM_5, Mix_38_5) end with an empty result. The chain has no
                    // cycle, so the loop always ends.
                    switch (lastfactor)
                    {
                        case VoiceEncodingFactor.Mix_18_4: lastfactor = VoiceEncodingFactor.Mix_5_4; break;
                        case VoiceEncodingFactor.Mix_28_4: lastfactor = VoiceEncodingFactor.Mix_18_4; break;
                        case VoiceEncodingFactor.Mix_27_4: lastfactor = VoiceEncodingFactor.Mix_28_4; break;
                        case VoiceEncodingFactor.Mix_33_4: lastfactor = VoiceEncodingFactor.Mix_27_4; break;
                        case VoiceEncodingFactor.Mix_32_4: lastfactor = VoiceEncodingFactor.Mix_30_4; break;
                        case VoiceEncodingFactor.Mix_30_4: lastfactor = VoiceEncodingFactor.ADPCM_5; break;
                        case VoiceEncodingFactor.Mix_37_5: lastfactor = VoiceEncodingFactor.Mix_38_5; break;
                        case VoiceEncodingFactor.Mix_38_50: lastfactor = VoiceEncodingFactor.Mix_37_5; break;
                        default: return results;
                    }

                    // After any fallback, the first plan found is returned as is, without the
                    // neighbour comparison below.
                    isDonwgrade = true;
                }
                else
                {
                    // pre is this plan's size per sample on the scale computed by
                    // CalculateRomSize; it is compared with the neighbour factor's plan.
                    var pre = CalculateRomSize(source, selcetSplitAdddressResult, lastfactor);
                    var mixCodeResult = this.CalculateMixModeResult(source, selcetSplitAdddressResult, lastfactor, cancellationToken);

                    if (isDonwgrade) return mixCodeResult;
                    // The first plan succeeded, so try one neighbour factor. Here Mix_32_4 goes to
                    // Mix_33_4 and Mix_30_4 to Mix_32_4, unlike the fallback table. Factors
                    // without a case return the plan just built.
                    switch (lastfactor)
                    {
                        case VoiceEncodingFactor.Mix_18_4: lastfactor = VoiceEncodingFactor.Mix_5_4; break;
                        case VoiceEncodingFactor.Mix_28_4: lastfactor = VoiceEncodingFactor.Mix_18_4; break;
                        case VoiceEncodingFactor.Mix_27_4: lastfactor = VoiceEncodingFactor.Mix_28_4; break;
                        case VoiceEncodingFactor.Mix_33_4: lastfactor = VoiceEncodingFactor.Mix_27_4; break;
                        case VoiceEncodingFactor.Mix_32_4: lastfactor = VoiceEncodingFactor.Mix_33_4; break;
                        case VoiceEncodingFactor.Mix_30_4: lastfactor = VoiceEncodingFactor.Mix_32_4; break;
                        case VoiceEncodingFactor.Mix_37_5: lastfactor = VoiceEncodingFactor.Mix_38_5; break;
                        case VoiceEncodingFactor.Mix_38_50: lastfactor = VoiceEncodingFactor.Mix_37_5; break;
                        default: return mixCodeResult;
                    }

                    var Reselcet = SelcetSplitAdddress(source.Format, result, lastfactor, cancellationToken);
                    if (Reselcet.Item2.Count != 0)
                    {
                        var baseRom = CalculateRomSize(source, Reselcet, lastfactor);
                        // Both sizes are truncated to int before comparing. On a tie the first
                        // plan is kept; the neighbour's segments are cut only when its estimate is
                        // strictly smaller.
                        return (int)pre <= (int)baseRom ? mixCodeResult : this.CalculateMixModeResult(source, Reselcet, lastfactor, cancellationToken);
                    }
                    else
                        return mixCodeResult;
                }
            }

            results = new List<Tuple<VoiceEncodingFactor, short[]>>();
            return results;
        }

        /// <summary>
        /// Returns 1000 × (size × UnitBit) / (samples × 10), which is 100 × size per sample, the
        /// same scale as TargetBitScale. E.g. size 5000 with UnitBit 5 over 10000 samples gives
        /// 25000 / 100000 × 1000 = 250.
        /// </summary>
        private double CalculateRomSize(EncodeAudioSource source, Tuple<VoiceEncodingFactor, List<int>> selcetSplitAdddressResult, VoiceEncodingFactor factor)
        {
            var totalSize = (ulong)(this.GetTargetROMSize(selcetSplitAdddressResult.Item2, selcetSplitAdddressResult.Item1, this.ConstantCollection[factor].Mode) * this.UnitBit);
            return (1000.0d) * totalSize / (source.SampleDatas.Length * 10);
        }

        /// <summary>
        /// Turns absolute split positions (segment end indices, the last equal to SampleCount) into
        /// (length, factor) pairs. E.g. [12832, 30000], starting with Adpcm4 in mode false, gives
        /// (12832, Adpcm4) and (17168, Adpcm5).
        /// </summary>
        private int GetTargetROMSize(IEnumerable<int> splits, VoiceEncodingFactor firstFactor, bool mode)
        {
            var _splits = new List<Tuple<int, VoiceEncodingFactor>>();
            int _startSampleCount = 0;
            var _lastFactor = firstFactor;
            foreach (var splitSampleCount in splits)
            {
                _splits.Add(Tuple.Create(splitSampleCount - _startSampleCount, _lastFactor));
                _startSampleCount = splitSampleCount;
                // This alternation must stay identical to the one in CalculateMixModeResult, or
                // the size estimate would describe different segments from those returned. Mode
                // false flips Adpcm4 and Adpcm5 (anything but Adpcm4 becomes Adpcm4). Mode true
                // flips Adpcm5 and PCM_8_Intergt (anything but Adpcm5 becomes Adpcm5).
                _lastFactor = !mode ? (_lastFactor == VoiceEncodingFactor.Adpcm4 ? VoiceEncodingFactor.Adpcm5 : VoiceEncodingFactor.Adpcm4) : _lastFactor == VoiceEncodingFactor.Adpcm5 ? VoiceEncodingFactor.PCM_8_Intergt : VoiceEncodingFactor.Adpcm5;
            }

            return this.GetTargetROMSize(_splits);
        }

        /// <summary>
        /// Takes the alternation mode from the factor's row and the first segment's factor from the
        /// split result.
        /// </summary>
        private List<Tuple<VoiceEncodingFactor, short[]>> CalculateMixModeResult(EncodeAudioSource source, Tuple<VoiceEncodingFactor, List<int>> selcetSplitAdddressResult, VoiceEncodingFactor factor, CancellationToken cancellationToken)
            => CalculateMixModeResult(source.SampleDatas, selcetSplitAdddressResult.Item2, selcetSplitAdddressResult.Item1, this.ConstantCollection[factor].Mode, cancellationToken);
        /// <summary>
        /// Copies each segment [previous split, split) out of sampleDatas. Splits must be ascending
        /// and within the buffer, otherwise the array allocation or BlockCopy throws.
        /// </summary>
        private static List<Tuple<VoiceEncodingFactor, short[]>> CalculateMixModeResult(short[] sampleDatas, List<int> splits, VoiceEncodingFactor firstFactor, bool mode, CancellationToken cancellationToken)
        {
            var _result = new List<Tuple<VoiceEncodingFactor, short[]>>();
            int _startSampleCount = 0;
            VoiceEncodingFactor _lastFactor = firstFactor;
            foreach (var splitSampleCount in splits)
            {
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                var subSamples = new short[splitSampleCount - _startSampleCount];
                // BlockCopy counts bytes, hence the × 2 on short offsets and lengths.
                Buffer.BlockCopy(sampleDatas, _startSampleCount * 2, subSamples, 0, subSamples.Length * 2);
                _result.Add(Tuple.Create(_lastFactor, subSamples));
                _startSampleCount = splitSampleCount;
                _lastFactor = !mode ? (_lastFactor == VoiceEncodingFactor.Adpcm4 ? VoiceEncodingFactor.Adpcm5 : VoiceEncodingFactor.Adpcm4) : _lastFactor == VoiceEncodingFactor.Adpcm5 ? VoiceEncodingFactor.PCM_8_Intergt : VoiceEncodingFactor.Adpcm5;
            }

            return _result;
        }

        /// <summary>
        /// Returns (too short, duration in seconds × 100). E.g. 8000 samples at 16000 Hz give 50
        /// &lt; MIN_WAVE_LENGTH, so anything under 0.6 s is rejected.
        /// </summary>
        internal Tuple<bool, double> AudioTime(AudioSourceFormat format)
        {
            double _time = 100d * format.SampleCount / format.SamplesPerSecond;
            return Tuple.Create(_time < MIN_WAVE_LENGTH, _time);
        }

        /// <summary>
        /// Cuts the audio into 32-sample frames and records, per frame, the mean magnitude, the
        /// zero-crossing count, a 10-frame mean of that count and the last sample's magnitude.
        /// SelcetSplitAdddress reads the volume and last-sample arrays to find cut points.
        /// </summary>
        private SignalAnalysisResult SignalAnalysis(EncodeAudioSource source)
        {
            var time = this.AudioTime(source.Format);
            // A frameCount of 0 makes OK false, which Encode treats as failure.
            if (time.Item1) return new SignalAnalysisResult(0, time.Item2);

            // Ceiling of SampleCount / 32, e.g. 100 samples give 3 full frames plus 1 partial
            // frame = 4.
            var _frameCount = (int)(source.Format.SampleCount / ((double)FRAME_SIZE)) + (source.Format.SampleCount % FRAME_SIZE == 0 ? 0 : 1);
            var _result = new SignalAnalysisResult(_frameCount,time.Item2);

            // Holds the last ten ZCR values; _average_ZCR keeps their running sum.
            short[] _08_Frams = new short[10];
            int _average_ZCR = 0;
            for (int _j = 0; _j < _frameCount; _j++)
            {
                short[] _32Frame = new short[FRAME_SIZE];
                // The last frame copies only SampleCount % 32 samples (4 in the 100-sample
                // example), and the rest stays zero. SampleDatas must hold at least
                // Format.SampleCount samples.
                Buffer.BlockCopy(source.SampleDatas, _j * FRAME_SIZE * 2, _32Frame, 0, _j == (_frameCount - 1) && (source.Format.SampleCount % FRAME_SIZE != 0) ? (source.Format.SampleCount % FRAME_SIZE * 2) : (FRAME_SIZE * 2));

                #region 计算过零率
                int _preFrameVolume = 0;
                int _symbol = 0;
                short _ZCR = 0;
                // Read from index 31, so a padded last frame records 0 unless its 32nd sample is
                // real.
                int _endPHis = Math.Abs((int)_32Frame[31]);
                for (int _ZCR4_i = 0; _ZCR4_i < _32Frame.Length; _ZCR4_i++)
                {
                    _preFrameVolume += Math.Abs((int)_32Frame[_ZCR4_i]);

                    // Positive samples map to 1, zero and negative to 0. Because _symbol starts at
                    // 0, a frame whose first sample is positive counts one extra crossing.
                    int _currentSymbol = Math.Sign(_32Frame[_ZCR4_i]);
                    if (_currentSymbol < 0) _currentSymbol = 0;
                    if (_currentSymbol != _symbol)
                        _ZCR++;
                    _symbol = _currentSymbol;
                }

                // Divides the sum of 32 magnitudes by 32; padded zeros lower the last frame's
                // value.
                _preFrameVolume >>= 5;
                // Drops the oldest of the ten stored counts and adds the new one.
                _average_ZCR = _average_ZCR - _08_Frams[0] + _ZCR;
                for (int i = 0; i < _08_Frams.Length - 1; i++)
                {
                    _08_Frams[i] = _08_Frams[i + 1];
                }
                _08_Frams[9] = _ZCR;
                // Always divided by 10, so for the first nine frames the empty slots count as
                // zero.
                _result.MeanZCR[_j] = _average_ZCR / 10;
                _result.ZCR[_j] = _ZCR;
                _result.PreviousFrameVolume[_j] = _preFrameVolume;
                _result.EndPHis[_j] = _endPHis;
                #endregion
            }
            return _result;
        }

        /// <summary>
        /// 选择合适的分割方案，如果合适选择方案失败则循环调整算法参数得到最终分割方案,
        /// </summary>
        /// <param name="format">音频格式</param>
        /// <param name="signalAnalysisResult">语音分析结果</param>
        /// <param name="factor">编码因子</param>
        /// <param name="cancellationToken">中断令牌</param>
        /// <returns>分割地址</returns>
        private Tuple<VoiceEncodingFactor, List<int>> SelcetSplitAdddress(AudioSourceFormat format, SignalAnalysisResult signalAnalysisResult, VoiceEncodingFactor factor, CancellationToken cancellationToken)
        {
            // ShiftScale is the minimum gap between cuts in frames: GetShiftTime(seconds) / 100 ×
            // SamplesPerSecond / 32. E.g. a 2 s clip at 16000 Hz with Mix_18_4 gives 70 / 100 ×
            // 16000 / 32 = 350. MinCutsegCount is 1 up to 3 s and 2 beyond.
            var algConfig = new MixModeConfig
            {
                AverageFrames = this.ConstantCollection[factor].AverageFrames,
                MismatchThreshold = this.ConstantCollection[factor].Error,
                ShiftScale = (int)((this.ConstantCollection[factor].GetShiftTime(((double)format.SampleCount) / ((double)format.SamplesPerSecond))) / 100.0 * format.SamplesPerSecond / 32.0),
                Initialization =
                {
                    MinCutsegCount = ConstantCollection[factor].GetMinCutsegCount(((double)format.SampleCount) / ((double)format.SamplesPerSecond)),
                    MinVolumePFThreshold = 50,
                    EndPtThreshold =  20,
                    AdjustmentZCRThreshold = FRAME_SIZE
                }
            };

            // Counts whole frames only. _calculateSize is the number of AverageFrames-long
            // windows, e.g. 500 frames with AverageFrames 10 give 491.
            var totalFrameCount = format.SampleCount / FRAME_SIZE;
            int _calculateSize = (int)(1 + (totalFrameCount - algConfig.AverageFrames) / 1);

            #region 获取语音分隔点

            // The window sums are used only for their min and max, to detect a volume profile with
            // no quieter region.
            ulong _maxPreValue = 0;
            ulong _minPreValue = 32768;

            ulong[] _preFrameVolume15 = new ulong[_calculateSize];
            for (int i = 0; i < _calculateSize; i++)
            {
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                for (int j = 0; j < algConfig.AverageFrames; j++)
                {
                    _preFrameVolume15[i] += (ulong)Math.Abs(signalAnalysisResult.PreviousFrameVolume[(i + j)]);
                }

                if (_preFrameVolume15[i] < _minPreValue)
                    _minPreValue = _preFrameVolume15[i];
                if (_preFrameVolume15[i] > _maxPreValue)
                    _maxPreValue = _preFrameVolume15[i];
            }

            // A flat profile ends with no splits. Rows with AverageFrames 0 (ADPCM_4, ADPCM_5)
            // always end here, because every window sum stays 0.
            if (_maxPreValue <= _minPreValue) return new Tuple<VoiceEncodingFactor, List<int>>(VoiceEncodingFactor.Adpcm4, new List<int>());
            algConfig.Initialization.AdjustmentVolumeThreshold = (int)(_minPreValue + (algConfig.Initialization.MinVolumePFThreshold * 1.0) * (int)(_maxPreValue - _minPreValue) / 100);
            int _volumePF_value = algConfig.Initialization.MinVolumePFThreshold;
            int _endPt_value = algConfig.Initialization.EndPtThreshold;

            //用来计算Mismatch的比特数
            var targetDefaultBit = this.GetTargetDefaultBit(format.SampleCount, factor);
            // The starting mismatch assumes 10 bits per sample, which for the rows here is well
            // above target. E.g. MixModeEncoder, Mix_18_4, 10000 samples: |1000 × (41200 − 100000)
            // / 41200| = 1427 against Error 18, so the loop below runs.
            int _missmatch = CalculateMismatch((ulong)(format.SampleCount * 10d), targetDefaultBit);
            int _lastMissmatch = 0;
            List<int> splitAddress = new List<int>();
            VoiceEncodingFactor lastFactor = VoiceEncodingFactor.Adpcm4;
            //Missmatch次数
            while (_missmatch > algConfig.MismatchThreshold)
            {
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                // Each pass rebuilds the split list from scratch with the current thresholds.
                int _pre_divid = 0;
                splitAddress = new List<int>();

                //返回最佳分割点集合
                for (int i = 0; i < _calculateSize; i++)
                {
                    if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    // A frame is a candidate only if its mean magnitude ≤ _volumePF_value and its
                    // last sample's magnitude ≤ _endPt_value. The scan stops at _calculateSize, so
                    // the final AverageFrames − 1 frames are never cut.
                    if (signalAnalysisResult.PreviousFrameVolume[i] > (_volumePF_value) || signalAnalysisResult.EndPHis[i] > _endPt_value) continue;

                    // A cut must lie more than ShiftScale frames after the previous one; the first
                    // is measured from frame 0.
                    if (((i - _pre_divid) > algConfig.ShiftScale))
                    {
                        // The split is the first sample after frame i, e.g. i = 400 gives 12832.
                        // At most 100 cuts are kept.
                        splitAddress.Add((i + 1) << 5);
                        _pre_divid = i;
                        if (splitAddress.Count >= 100) break;
                    }
                }

                // With enough cuts, the list is closed with SampleCount so the last segment
                // reaches the clip end.
                if (splitAddress.Count >= algConfig.Initialization.MinCutsegCount)
                {
                    if (splitAddress.Count > 0 && splitAddress[splitAddress.Count - 1] != format.SampleCount) splitAddress.Add(format.SampleCount);

                    //判断水平进行升变
                    switch (factor)
                    {
                        // Picks the first segment's factor, which fixes the whole alternation.
                        case VoiceEncodingFactor.ADPCM_4:
                        case VoiceEncodingFactor.Mix_5_4:
                            {
                                lastFactor = VoiceEncodingFactor.Adpcm4;
                                break;
                            }
                        case VoiceEncodingFactor.Mix_18_4:
                        case VoiceEncodingFactor.Mix_28_4:
                        case VoiceEncodingFactor.Mix_27_4:
                        case VoiceEncodingFactor.Mix_33_4:
                            {
                                // Tries both starts and keeps Adpcm5 only if its mismatch is
                                // strictly lower than Adpcm4's.
                                foreach (var item in new VoiceEncodingFactor[] { VoiceEncodingFactor.Adpcm4, VoiceEncodingFactor.Adpcm5 })
                                {
                                    lastFactor = item;
                                    _missmatch = this.CalculateMismatch(splitAddress, lastFactor, factor, targetDefaultBit);
                                    if (item == VoiceEncodingFactor.Adpcm4)
                                        _lastMissmatch = _missmatch;
                                    else
                                    {
                                        if (_missmatch >= _lastMissmatch)
                                            lastFactor = VoiceEncodingFactor.Adpcm4;
                                    }
                                }
                                break;
                            }
                        case VoiceEncodingFactor.Mix_32_4:
                        case VoiceEncodingFactor.Mix_30_4:
                        case VoiceEncodingFactor.ADPCM_5:
                        case VoiceEncodingFactor.Mix_38_5:
                        case VoiceEncodingFactor.Mix_37_5:
                        case VoiceEncodingFactor.Mix_38_50:
                            lastFactor = VoiceEncodingFactor.Adpcm5;
                            break;
                    }

                    // Recomputed because _missmatch may still hold the Adpcm5 value after Adpcm4
                    // was kept.
                    _missmatch = this.CalculateMismatch(splitAddress, lastFactor, factor, targetDefaultBit);
                }
                else
                {
                    // Too few cuts: 3000 exceeds every Error, forcing the thresholds to loosen.
                    _missmatch = 3000; //很大一个数，下边会调整参数
                }

                if (_missmatch > algConfig.MismatchThreshold)
                {
                    #region 参数调整
                    // The volume threshold steps through 50, 100, 150, 200, 250. After 250, the
                    // end-sample threshold rises by 10 and volume restarts at 50. With endPt
                    // running from 20 to 100, that allows at most 9 × 5 = 45 passes before
                    // returning an empty list.
                    if (_volumePF_value <= 200)
                    {
                        _volumePF_value += 50;
                    }
                    else if (_endPt_value < 100)
                    {
                        _endPt_value += 10;
                        _volumePF_value = algConfig.Initialization.MinVolumePFThreshold;
                    }
                    else
                        return new Tuple<VoiceEncodingFactor, List<int>>(lastFactor, new List<int>());
                    #endregion
                }
            }

            // Quantises the rate to steps of 2000000 / 65536 Hz, e.g. 16000 → round(524.288) = 524
            // → 15991.2.
            double sampleRate = (int)(Math.Round(format.SamplesPerSecond * 65536.0d / 2000000.0d, MidpointRounding.AwayFromZero)) / 65536.0d * 2000000;
            // Each segment length becomes a count, truncated: length × 1000 / sampleRate / 8.192.
            // Every count must be between 1 and MaxCount. E.g. 12832 samples give 97, while 100
            // samples at 16000 Hz give 0 and reject the plan. An empty list passes and is returned
            // empty.
            if (splitAddress.Select((t, index) => (int)((t - (index == 0 ? 0 : splitAddress[index - 1])) * 1000.0d / sampleRate / 8.192)).Any(count => count <= 0 || (count - 1) >= this.MaxCount))
            {
                return new Tuple<VoiceEncodingFactor, List<int>>(lastFactor, new List<int>());
            }
            else
                return new Tuple<VoiceEncodingFactor, List<int>>(lastFactor, splitAddress);

            #endregion
        }

        /// <summary>
        /// Compares a plan's estimated size × UnitBit with the target.
        /// </summary>
        private int CalculateMismatch(IEnumerable<int> splitAddress, VoiceEncodingFactor firstEncodeFactor, VoiceEncodingFactor factor, ulong targetBits)
            => this.CalculateMismatch((ulong)(this.GetTargetROMSize(splitAddress, firstEncodeFactor, this.ConstantCollection[factor].Mode) * this.UnitBit), targetBits);

        /// <summary>
        /// Per-mille deviation |1000 × (target − now) / target|. The ulong difference wraps, and
        /// the cast to long restores its sign. E.g. target 41200 and now 45000 give 92.
        /// </summary>
        private int CalculateMismatch(ulong nowBits, ulong targetBits)
            => (int)Math.Abs((1000.0d) * (long)(targetBits - nowBits) / (targetBits));

        /// <summary>
        /// 根据配置因子返回默认目标ROM大小
        /// </summary>
        /// <param name="sampleCount">采样点数</param>
        /// <param name="factor">编码因子</param>
        /// <returns>默认目标ROM大小</returns>
        protected abstract ulong GetTargetDefaultBit(int sampleCount, VoiceEncodingFactor factor);

        /// <summary>
        /// One immutable row of ConstantCollection.
        /// </summary>
        internal class VoiceEncodingFactorConstant
        {
            private readonly byte _smallShiftTime;
            private readonly byte _hitShiftTime;
            private readonly byte _bigShiftTimeUint;
            internal VoiceEncodingFactorConstant(short targetBitScale, byte smallShiftTime, byte hitShiftTime, byte bigShiftTimeUint, byte averageFrames, byte error, bool mode)
            {
                this.TargetBitScale = targetBitScale;
                this.AverageFrames = averageFrames;
                this.Error = error;
                this.Mode = mode;
                _smallShiftTime = smallShiftTime;
                _hitShiftTime = hitShiftTime;
                _bigShiftTimeUint = bigShiftTimeUint;
            }
            internal short TargetBitScale { get; }
            /// <summary>
            /// Returns the small value up to 3 s and the middle one up to 10 s. Beyond that it
            /// returns playTime / bigShiftTimeUint × 10, e.g. 20 s with unit 1 gives 200.
            /// </summary>
            internal double GetShiftTime(double playTime)
            {
                if (playTime <= 3) return _smallShiftTime;
                else if (playTime <= 10) return _hitShiftTime;
                else return ((playTime) / _bigShiftTimeUint) * 10;
            }
            internal int GetMinCutsegCount(double playTime)
            {
                return playTime <= 3 ? 1 : 2;
            }
            internal byte AverageFrames { get; }
            internal byte Error { get; }
            internal bool Mode { get; }
        }
        /// <summary>
        /// Per-call search settings that SelcetSplitAdddress builds from the factor's row.
        /// </summary>
        internal class MixModeConfig
        {
            /// <summary>
            /// 平均的帧数
            /// </summary>
            internal byte AverageFrames { get; set; }
            /// <summary>
            /// Missmatch阙值
            /// </summary>
            internal int MismatchThreshold { get; set; }
            /// <summary>
            /// 移位的最小限制值，用来拉开切分点的最小限制
            /// </summary>
            internal int ShiftScale { get; set; }
            /// <summary>
            /// 初始化配置
            /// </summary>
            internal InitializationMixModeConfig Initialization { get; } = new InitializationMixModeConfig();
        }
        internal class InitializationMixModeConfig
        {
            /// <summary>
            /// 最小的碎片个数
            /// </summary>
            internal int MinCutsegCount { get; set; }
            /// <summary>
            /// 最小的VolumePF阙值
            /// </summary>
            internal int MinVolumePFThreshold { get; set; }
            /// <summary>
            /// EndPt阙值
            /// </summary>
            internal int EndPtThreshold { get; set; }
            /// <summary>
            /// Set to FRAME_SIZE when SelcetSplitAdddress builds the configuration.
            /// </summary>
            internal int AdjustmentZCRThreshold { get; set; }
            /// <summary>
            /// ZCR/VolumePI阙值
            /// </summary>
            internal int AdjustmentVolumeThreshold { get; set; }
        }
    }
}
