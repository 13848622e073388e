/*
 * Holds the NX1 encoding rules as extension methods over three static tables. The first maps each
 * algorithm to a table of encoding factors and bitrates. The second lists encoding factors per
 * target file type. The third maps bandwidth keys to bandwidth values. The helpers build on each
 * other: GetBitRateValue reads a table value, GetNX1BitRateValue scales it by sample rate,
 * GetTargetSampleRate and GetNX1AlgorithmRecommendBandwidth use that result, and the Support maps
 * feed VerifySubbandSetting. The subband limits are derived from the Subband8 bitrate table and
 * the bandwidth table on every access, not cached, and nothing here writes to the tables.
 */
using Quaneno.Audio.Encode.NX1;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Quaneno.Audio.Encode.Util
{
    /// <summary>
    /// NX1音訊壓縮套件編碼規則提供類別
    /// </summary>
    public static class Rule
    {
        #region  Sub-band 規則定義
        /// <summary>
        /// Sub-band編碼最大頻寬
        /// </summary>
        internal static int SubbandMaxBandwidth
        {
            get
            {
                // Scans every bandwidth value on each access, and LINQ Max throws if the bandwidth
                // table is empty.
                return COLLENCTION_BANDWIDTH.Select(bandwidth => { return bandwidth.Value; })
                    .Max();
            }
        }

        /// <summary>
        /// Sub-band編碼最小頻寬
        /// </summary>
        internal static int SubbandMinBandwidth
        {
            get
            {
                // Smallest bandwidth value, which SupportSubbandFactor and GetTargetSampleRate
                // compare against.
                return COLLENCTION_BANDWIDTH.Select(bandwidth => { return bandwidth.Value; })
                    .Min();
            }
        }

        /// <summary>
        /// Sub-band編碼最大位元率
        /// </summary>
        internal static int SubbandMaxBitRate
        {
            get
            {
                // Subband bitrate limits come only from the VEA_Subband8 table, so
                // SupportSubbandFactor applies them whichever subband variant is in use.
                return COLLENCTION_BITRATE[VoiceEncodingAlgorithm.VEA_Subband8]
                    .Select(bitRate => { return bitRate.Value; })
                    .Max();
            }
        }

        /// <summary>
        /// Sub-band編碼最小位元率
        /// </summary>
        internal static int SubbandMinBitRate
        {
            get
            {
                return COLLENCTION_BITRATE[VoiceEncodingAlgorithm.VEA_Subband8]
                    .Select(bitRate => { return bitRate.Value; })
                    .Min();
            }
        }
        /// <summary>
        /// Sub-band編碼最大頻寬 
        /// </summary>
        internal static int SubbandMaxEncodingBandwidth
        {
            get
            {
                // Unlike SubbandMaxBandwidth, this is the fixed value of the
                // CONVERT_BANDWIDTH_12000 entry, not the table maximum.
                return COLLENCTION_BANDWIDTH[VoiceEncodingBandwidth.CONVERT_BANDWIDTH_12000];
            }
        }
        #endregion
        /// <summary>
        /// 取得編碼演算法對應的位元率 
        /// </summary>
        /// <param name="algorithm">編碼演算法</param>
        /// <param name="factor">編碼強度</param>
        /// <returns></returns>
        internal static int GetBitRateValue(this VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor = VoiceEncodingFactor.VEF_FACTOR_6)
        {
            // An algorithm with no bitrate table yields 0, which GetNX1BitRateValue then scales,
            // so an 8-bit variant without a table also ends at 0.
            if (COLLENCTION_BITRATE.ContainsKey(algorithm))
            {
                // This is the lookup on the algorithm's factor dictionary, not a recursive call to
                // this method.
                return COLLENCTION_BITRATE[algorithm].GetBitRateValue(factor);
            }
            return 0;
        }
        /// <summary>
        /// Sub-band編碼所有支援的位元率及強度組合表
        /// </summary>
        public static Dictionary<VoiceEncodingFactor, int> NX1SubbandBitRate
        {
            get
            {
                // A missing Subband8 table gives a new empty dictionary, so SupportSubbandFactor
                // then marks every factor false.
                if (!COLLENCTION_BITRATE.ContainsKey(VoiceEncodingAlgorithm.VEA_Subband8))
                {
                    return new Dictionary<VoiceEncodingFactor, int>();
                }
                return COLLENCTION_BITRATE[VoiceEncodingAlgorithm.VEA_Subband8];
            }
        }

        /// <summary> 
        /// 取得NX1編碼演算法的實際位元率
        /// </summary>
        /// <param name="algorithm">編碼演算法</param>
        /// <param name="factor">編碼強度</param>
        /// <param name="sampleRate">取樣率</param>
        /// <returns></returns> 
        public static long GetNX1BitRateValue(this VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor, int sampleRate)
        {
            // Starts from the raw table value, and only the listed cases rescale it, so Subband8,
            // SubbandEN, SA8E and others return the table value whatever the sample rate.
            long result = algorithm.GetBitRateValue(factor);
            switch (algorithm)
            {
                case VoiceEncodingAlgorithm.VEA_8BitULAW:
                case VoiceEncodingAlgorithm.VEA_8BitADPCM4:
                case VoiceEncodingAlgorithm.VEA_8BitULAWADPCM4:
                case VoiceEncodingAlgorithm.VEA_8bit:
                    // The table value is scaled per kHz: a value of 4 at 16000 Hz gives 4 * 16000
                    // / 1000 = 64000, and the cast truncates any fraction.
                    result = (long)(((result * sampleRate) / 1000.00));
                    break;
                case VoiceEncodingAlgorithm.VEA_BYPASS:
                    // Bypass ignores the table and uses 16 bits per sample, e.g. 16000 Hz gives
                    // 256000.
                    result = sampleRate * 8 * 2;
                    break;
                case VoiceEncodingAlgorithm.VEA_SA8:
                    // SA8 uses 8 bits per sample, e.g. 16000 Hz gives 128000.
                    result = sampleRate * 8;
                    break;
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// 取得NX1編碼演算法建議頻寬，可依此頻寬設定以達最佳化編碼
        /// </summary>
        /// <param name="algorithm">編碼演算法</param>
        /// <param name="factor">編碼強度</param>
        /// <param name="sampleRate">取樣率</param>
        /// <returns></returns>
        public static long GetNX1AlgorithmRecommendBandwidth(this VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor, int sampleRate)
        {
            switch (algorithm)
            {
                case VoiceEncodingAlgorithm.VEA_Subband8:
                case VoiceEncodingAlgorithm.VEA_SubbandEN:
                    // Subband variants return the value of the bandwidth chosen from half the
                    // sample rate, and the factor plays no part.
                    return COLLENCTION_BANDWIDTH[GetNX1SubbandRecommendBandwidth(sampleRate)];
                case VoiceEncodingAlgorithm.VEA_8BitULAW:
                case VoiceEncodingAlgorithm.VEA_8BitADPCM4:
                case VoiceEncodingAlgorithm.VEA_SA8E:
                case VoiceEncodingAlgorithm.VEA_BYPASS:
                case VoiceEncodingAlgorithm.VEA_SA8:
                case VoiceEncodingAlgorithm.VEA_8BitULAWADPCM4:
                case VoiceEncodingAlgorithm.VEA_8bit:
                    // Half of the target sample rate. Most of these algorithms keep the input
                    // rate, so 16000 gives 8000, but SA8E is not listed in GetTargetSampleRate,
                    // which falls back to 8000, so SA8E always gets 4000.
                    return (((long)algorithm.GetTargetSampleRate(factor, sampleRate)) / 2);
                default:
                    break;
            }
            // Unlisted algorithms have no recommendation and return 0.
            return 0;
        }
        /// <summary>
        /// 取得推薦頻寬
        /// </summary>
        /// <param name="sampleRate"></param>
        /// <returns></returns>
        public static VoiceEncodingBandwidth GetNX1SubbandRecommendBandwidth(this int sampleRate)
        {
            // Integer division, so 22050 gives 11025.
            int halfSampleRate = sampleRate / 2;
            // If no entry qualifies, the CONVERT_BANDWIDTH_4000 key is returned as the floor.
            VoiceEncodingBandwidth result = VoiceEncodingBandwidth.CONVERT_BANDWIDTH_4000;
            // Every entry at or below half the rate overwrites result, so the key kept is the last
            // qualifying one in the collection's enumeration order.
            foreach (var bandwidth in COLLENCTION_BANDWIDTH)
            {
                if (bandwidth.Value <= halfSampleRate)
                {
                    result = bandwidth.Key;
                }
            }
            return result;
        }
        /// <summary>
        /// Sub-band 支援的最大頻寬
        /// </summary>
        /// <param name="sampleRate">取樣率</param>
        /// <returns></returns>
        public static Dictionary<VoiceEncodingBandwidth, bool> SupportSubbandBandwidth(this int sampleRate)
        {
            // A key is supported when its value is at most half the sample rate. The extra clause
            // makes the CONVERT_BANDWIDTH_4000 key true in every case, since its two clauses cover
            // both outcomes of the same comparison, which matches the fallback in
            // GetNX1SubbandRecommendBandwidth.
            return COLLENCTION_BANDWIDTH.ToDictionary(pair => pair.Key,
                pair => (pair.Key == VoiceEncodingBandwidth.CONVERT_BANDWIDTH_4000 &&
                sampleRate / 2 < pair.Value) ||
                !(pair.Value > sampleRate / 2));
        }

        /// <summary>
        /// Sub-band CBR支援的最大頻寬
        /// </summary>
        /// <param name="bandwidth"></param>
        /// <returns></returns>
        public static Dictionary<VoiceEncodingFactor, bool> SupportSubbandFactor(this VoiceEncodingBandwidth bandwidth)
        {
            // Allowed bitrates span two to four times the bandwidth value, so a value of 8000
            // accepts bitrates from 16000 to 32000 inclusive.
            int bw = COLLENCTION_BANDWIDTH.GetBandwidthValue(bandwidth);
            int maxBandwidth = (bw * 4);
            int minBandwidth = bw * 2;
            // When twice the bandwidth already reaches the largest Subband8 bitrate, the lower
            // bound drops to that bitrate, so the top table entry still fits under four times the
            // bandwidth.
            if (minBandwidth >= SubbandMaxBitRate)
            {
                minBandwidth = SubbandMaxBitRate;
            }
            // The smallest bandwidth accepts every bitrate from the table minimum up to four times
            // its value.
            if (bw == SubbandMinBandwidth)
            {
                minBandwidth = Util.Rule.SubbandMinBitRate;
            }
            // Only factors listed for the Subband target type appear as keys, and a listed factor
            // with no Subband8 bitrate maps to false.
            return COLLENCTION_NX1_ENCODEINGFACTOR[TargetFileType.Subband].ToDictionary(factor => factor, factor =>
                (NX1SubbandBitRate.ContainsKey(factor)) &&
                NX1SubbandBitRate[factor] >= minBandwidth && !(NX1SubbandBitRate[factor] > maxBandwidth));
        }
        /// <summary>
        /// 驗證設定是否正確
        /// Item1: 錯誤的設定KEY及設定值
        /// Item2: 頻寬設定為否錯誤
        /// Item3: 編碼強度設定為否錯誤
        /// </summary>
        /// <param name="sampleRate"></param>
        /// <param name="bandwidth"></param>
        /// <param name="factor"></param>
        /// <returns></returns>
        internal static Tuple<bool, bool, bool> VerifySubbandSetting(int sampleRate, VoiceEncodingBandwidth bandwidth, VoiceEncodingFactor factor)
        {
            Dictionary<VoiceEncodingBandwidth, bool> supportSubbandBandWidth = sampleRate.SupportSubbandBandwidth();
            // A bandwidth key missing from the support map counts as unsupported, the same as one
            // mapped to false.
            if (!supportSubbandBandWidth.ContainsKey(bandwidth) || !supportSubbandBandWidth[bandwidth])
            {
                // The tuple holds overall validity, bandwidth validity and factor validity. The
                // factor is not checked when the bandwidth fails, so its false here means
                // unchecked.
                return Tuple.Create(false, false, false);
            }
            Dictionary<VoiceEncodingFactor, bool> supportSubbandFator = bandwidth.SupportSubbandFactor();
            if (!supportSubbandFator.ContainsKey(factor) || !supportSubbandFator[factor])
            {
                // The bandwidth passed, but the factor's bitrate lies outside the range
                // SupportSubbandFactor allows for that bandwidth, and sampleRate plays no part in
                // this step.
                return Tuple.Create(false, true, false);
            }
            return Tuple.Create(true, true, true);
        }

        /// <summary>
        /// 取得演算法建議強度
        /// </summary>
        /// <param name="algorithm">編碼演算法</param>
        /// <param name="bandwidth">頻寬</param>
        /// <returns></returns>
        public static VoiceEncodingFactor GetNX1AlgorithmRecommendFactor(this VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandwidth)
        {
            switch (algorithm)
            {
                // Non-subband algorithms get a fixed factor, and the bandwidth is ignored.
                case VoiceEncodingAlgorithm.VEA_8BitULAW:
                case VoiceEncodingAlgorithm.VEA_8BitULAWADPCM4:
                    return VoiceEncodingFactor.VEF_FACTOR_5;
                case VoiceEncodingAlgorithm.VEA_8BitADPCM4:
                case VoiceEncodingAlgorithm.VEA_8bit:
                    return VoiceEncodingFactor.VEF_FACTOR_3;
                case VoiceEncodingAlgorithm.VEA_Subband8:
                case VoiceEncodingAlgorithm.VEA_SubbandEN:
                    // The target bitrate is twice the bandwidth value, so 8000 asks for at least
                    // 16000.
                    int expactBitRate = COLLENCTION_BANDWIDTH.GetBandwidthValue(bandwidth) * 2;
                    VoiceEncodingFactor[] subBandFormat = COLLENCTION_NX1_ENCODEINGFACTOR[TargetFileType.Subband];
                    // Factors are tried in list order and the first whose bitrate reaches the
                    // target wins. For VEA_SubbandEN the bitrate comes from its own table, which
                    // yields 0 if absent, so the loop never matches and the last factor is
                    // returned.
                    foreach (VoiceEncodingFactor voiceEncodingFactor in subBandFormat)
                    {
                        if ((algorithm.GetBitRateValue(voiceEncodingFactor) / ((double)expactBitRate)) >= 1)
                        {
                            return voiceEncodingFactor;
                        }
                    }
                    // When no factor reaches the target, the last factor in the list is returned.
                    return subBandFormat[subBandFormat.Length - 1];
                default:
                    // Any other algorithm gets VEF_FACTOR_6, the same factor GetBitRateValue uses
                    // by default.
                    return VoiceEncodingFactor.VEF_FACTOR_6;
            }
        }

        /// <summary>
        /// 取得目標檔案取樣率
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="factor"></param>
        /// <param name="sampleRate"></param>
        /// <returns></returns>
        public static int GetTargetSampleRate(this VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor, int sampleRate)
        {
            switch (algorithm)
            {
                case VoiceEncodingAlgorithm.VEA_8BitADPCM4:
                case VoiceEncodingAlgorithm.VEA_8BitULAW:
                case VoiceEncodingAlgorithm.VEA_8bit:
                case VoiceEncodingAlgorithm.VEA_8BitULAWADPCM4:
                case VoiceEncodingAlgorithm.VEA_BYPASS:
                case VoiceEncodingAlgorithm.VEA_SA8:
                    return sampleRate;
                case VoiceEncodingAlgorithm.VEA_Subband8:
                case VoiceEncodingAlgorithm.VEA_SubbandEN:
                    // For subband variants this is the raw table bitrate, since GetNX1BitRateValue
                    // leaves them unscaled.
                    int bitRate = (int)algorithm.GetNX1BitRateValue(factor, sampleRate);
                    // A table bitrate below the input rate becomes the target rate, so 12000
                    // against 16000 gives 12000. Otherwise the input rate is clamped between the
                    // smallest and largest bandwidth values.
                    if (bitRate < sampleRate)
                    {
                        return bitRate;
                    }
                    else if (sampleRate > SubbandMaxBandwidth)
                    {
                        return SubbandMaxBandwidth;
                    }
                    else if (sampleRate < SubbandMinBandwidth)
                    {
                        return SubbandMinBandwidth;
                    }
                    else
                    {
                        return sampleRate;
                    }
                default:
                    // Unlisted algorithms, including VEA_SA8E, fall back to 8000.
                    return 8000;
            }
        }
        /// <summary>
        /// 嘗試取得可支援的取樣率(NX 晶片有防雜訊功能)
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="highClockFrequency"></param>
        /// <param name="bandwidth"></param>
        /// <param name="limitBandwidth"></param>
        /// <returns></returns>
        public static bool TryBandwidthLimit(this VoiceEncodingAlgorithm algorithm, int highClockFrequency, VoiceEncodingBandwidth bandwidth, out VoiceEncodingBandwidth limitBandwidth)
        {
            // The default result is the first key whose value equals the largest bandwidth. It is
            // returned for non-Subband8 algorithms and for requests the clock allows.
            limitBandwidth = COLLENCTION_BANDWIDTH
                .Where(keyValuePair => { return keyValuePair.Value == SubbandMaxBandwidth; })
                .Select(keyValuePair => { return keyValuePair.Key; })
                .FirstOrDefault();
            // Only VEA_Subband8 is limited by the clock, and every other algorithm reports
            // success.
            if (algorithm != VoiceEncodingAlgorithm.VEA_Subband8)
            {
                return true;
            }
            // The lower clock threshold is tested first, so a clock of 12000 or less caps at the
            // CONVERT_BANDWIDTH_10000 entry even when the request is at or above the
            // CONVERT_BANDWIDTH_14000 entry.
            if (highClockFrequency <= 12000 &&
                COLLENCTION_BANDWIDTH[bandwidth] >= COLLENCTION_BANDWIDTH[VoiceEncodingBandwidth.CONVERT_BANDWIDTH_10000])
            {
                limitBandwidth = VoiceEncodingBandwidth.CONVERT_BANDWIDTH_10000;
                // A false result means the request exceeds what the clock allows, and
                // limitBandwidth then holds the cap.
                return false;
            }
            else if (highClockFrequency <= 16000 &&
                COLLENCTION_BANDWIDTH[bandwidth] >= COLLENCTION_BANDWIDTH[VoiceEncodingBandwidth.CONVERT_BANDWIDTH_14000])
            {
                // A clock above 12000 but at most 16000 caps requests at or above the
                // CONVERT_BANDWIDTH_14000 entry.
                limitBandwidth = VoiceEncodingBandwidth.CONVERT_BANDWIDTH_14000;
                return false;
            }
            // Clocks above 16000 never limit, and neither do requests below the threshold entry
            // for their clock.
            return true;
        }

        /// <summary>
        /// Sub-Band 編碼演算法最高支援的頻寬來自高頻頻率 (NX1);
        /// 說明：NX 晶片有內部時脈 48M（有可能是32M), ADC CLK 是透過內部時脈除內部時脈的最高頻率 12M (有可能是8M), 因此
        /// ADC CLN max = 12M 的執行計算為Interger  
        /// <para>取得支援的最高頻寬表</para>
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="highClockFrequency"></param>
        /// <returns></returns>
        public static Dictionary<VoiceEncodingBandwidth, bool> SupportSubbandBandwidthByHighClockFrequency(this VoiceEncodingAlgorithm algorithm, int highClockFrequency)
        {
            if (algorithm != VoiceEncodingAlgorithm.VEA_Subband8)
            {
                // Non-Subband8 algorithms get every bandwidth marked false here, although
                // TryBandwidthLimit itself returns true for them.
                return COLLENCTION_BANDWIDTH.ToDictionary(bandwidth => bandwidth.Key, bandwidth => false);
            }
            VoiceEncodingBandwidth limitBandwidth = VoiceEncodingBandwidth.CONVERT_BANDWIDTH_4000;
            // Each key maps to whether the clock allows it; limitBandwidth is overwritten on every
            // call and not read afterwards.
            return COLLENCTION_BANDWIDTH.ToDictionary(bandwidth => bandwidth.Key, bandwidth => algorithm.TryBandwidthLimit(highClockFrequency, bandwidth.Key, out limitBandwidth));
        }

        /// <summary>
        /// 波型分析
        /// </summary>
        /// <param name="configure"></param>
        /// <returns></returns>
        public static FlashingLightsAnalyzerResult FlashingLightsAnalyzer(FlashingLightsAnalyzerConfigure configure)
        {
            // A new analyzer is built for each call, and Execute runs once on it.
            return new FlashingLightsAnalyzer(configure).Execute();
        }
        #region Collection
        /// <summary>
        /// 位元率及強度組合表
        /// </summary>
        internal static readonly BitRateCollection COLLENCTION_BITRATE = new BitRateCollection();
        /// <summary>
        /// 編碼強度表
        /// </summary>
        internal static readonly Map.Map_TargetFileTypeEncodingFactorList COLLENCTION_NX1_ENCODEINGFACTOR = new Map.Map_TargetFileTypeEncodingFactorList();
        /// <summary>
        /// 頻寬組合表
        /// </summary>
        internal static readonly BandwidthCollection COLLENCTION_BANDWIDTH = new BandwidthCollection();
        #endregion
    }
}
