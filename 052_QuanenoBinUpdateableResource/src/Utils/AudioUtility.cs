/*
 * Translates between the AlgorithmType, BandwidthType, FactorType, QioNumberType and OptimizerType
 * enums and their VoiceEncoding or noise-filter counterparts, and also between QioNumberType and a
 * plain integer. Each kind of value has two overloads with one shared name, and the argument type
 * picks the direction, so the same call name converts either way. Every method is a stateless
 * switch with no shared state and no required call order. Values outside the listed cases never
 * throw: they fall to a sentinel (NA, UNKNOWN, or Q32 and 32). A member added to either enum of a
 * pair needs a case in both overloads, or it silently becomes that sentinel.
 */
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Core;
using Quaneno.MIDIConverter;

namespace Quaneno.Bin.UpdateableResource.Utils
{
    /// <summary>
    /// 聲音轉換工具類別
    /// </summary>
    public class AudioUtility
    {
        /// <summary>
        /// 聲音轉換演算法
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static VoiceEncodingAlgorithm ConvertAlgorithmType(AlgorithmType type)
        {
            // Maps each named algorithm to the VoiceEncodingAlgorithm member of matching meaning,
            // one to one. For example ADM4 gives Dm4 and ADPCM5 gives Adpcm5. UNKNOWN and any
            // value outside the listed members both end as NA, so the result cannot tell a caller
            // which of the two came in. Passing the result to the reverse overload returns the
            // original value for every listed member.
            switch (type)
            {
                case AlgorithmType.ADM4: return VoiceEncodingAlgorithm.Dm4;
                case AlgorithmType.ADM5: return VoiceEncodingAlgorithm.Dm5;
                case AlgorithmType.ADPCM4: return VoiceEncodingAlgorithm.Adpcm4;
                case AlgorithmType.ADPCM5: return VoiceEncodingAlgorithm.Adpcm5;
                case AlgorithmType.Subband1: return VoiceEncodingAlgorithm.Subband1;
                case AlgorithmType.CELP: return VoiceEncodingAlgorithm.Celp;
                case AlgorithmType.PCM: return VoiceEncodingAlgorithm.Pcm;
                case AlgorithmType.Subband2: return VoiceEncodingAlgorithm.Subband2;
                case AlgorithmType.UNKNOWN: return VoiceEncodingAlgorithm.NA;
                // Also catches integers cast to the enum that match no member, such as
                // (AlgorithmType)999, which therefore read as NA rather than raising an error.
                default: return VoiceEncodingAlgorithm.NA;
            }
        }

        /// <summary>
        /// 聲音轉換演算法
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static AlgorithmType ConvertAlgorithmType(VoiceEncodingAlgorithm type)
        {
            // Inverse of the overload above: each listed VoiceEncodingAlgorithm member maps back
            // to its AlgorithmType. NA and any other value yield UNKNOWN, and the forward overload
            // turns UNKNOWN back into NA, so the NA and UNKNOWN pair also survives a round trip in
            // either direction.
            switch (type)
            {
                case VoiceEncodingAlgorithm.Dm4: return AlgorithmType.ADM4;
                case VoiceEncodingAlgorithm.Dm5: return AlgorithmType.ADM5;
                case VoiceEncodingAlgorithm.Adpcm4: return AlgorithmType.ADPCM4;
                case VoiceEncodingAlgorithm.Adpcm5: return AlgorithmType.ADPCM5;
                case VoiceEncodingAlgorithm.Subband1: return AlgorithmType.Subband1;
                case VoiceEncodingAlgorithm.Celp: return AlgorithmType.CELP;
                case VoiceEncodingAlgorithm.Pcm: return AlgorithmType.PCM;
                case VoiceEncodingAlgorithm.Subband2: return AlgorithmType.Subband2;
                case VoiceEncodingAlgorithm.NA: return AlgorithmType.UNKNOWN;
                default: return AlgorithmType.UNKNOWN;
            }
        }

        /// <summary>
        /// 聲音轉換頻寬
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static BandwidthType ConvertBandwidthType(VoiceEncodingBandwidth type)
        {
            // Maps each B-named VoiceEncodingBandwidth member to the BandwidthType K member
            // carrying the same number, for example B4800 gives K4800 and B16000 gives K16000.
            // Unlike the reverse overload, no case names NA here, so NA reaches the default branch
            // and becomes UNKNOWN, as does any unlisted value.
            switch (type)
            {
                case VoiceEncodingBandwidth.B4000: return BandwidthType.K4000;
                case VoiceEncodingBandwidth.B4400: return BandwidthType.K4400;
                case VoiceEncodingBandwidth.B4800: return BandwidthType.K4800;
                case VoiceEncodingBandwidth.B5200: return BandwidthType.K5200;
                case VoiceEncodingBandwidth.B5600: return BandwidthType.K5600;
                case VoiceEncodingBandwidth.B6000: return BandwidthType.K6000;
                case VoiceEncodingBandwidth.B6400: return BandwidthType.K6400;
                case VoiceEncodingBandwidth.B6800: return BandwidthType.K6800;
                case VoiceEncodingBandwidth.B7200: return BandwidthType.K7200;
                case VoiceEncodingBandwidth.B7600: return BandwidthType.K7600;
                case VoiceEncodingBandwidth.B8000: return BandwidthType.K8000;
                case VoiceEncodingBandwidth.B10000: return BandwidthType.K10000;
                case VoiceEncodingBandwidth.B12000: return BandwidthType.K12000;
                case VoiceEncodingBandwidth.B14000: return BandwidthType.K14000;
                case VoiceEncodingBandwidth.B16000: return BandwidthType.K16000;
                default: return BandwidthType.UNKNOWN;
            }
        }

        /// <summary>
        /// 聲音轉換頻寬
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static VoiceEncodingBandwidth ConvertBandwidthType(BandwidthType type)
        {
            // Reverse of the overload above: K10000 gives B10000, and UNKNOWN or any unlisted
            // value gives NA. Round trips hold for all fifteen listed numbers and for the UNKNOWN
            // and NA pair.
            switch (type)
            {
                case BandwidthType.K4000: return VoiceEncodingBandwidth.B4000;
                case BandwidthType.K4400: return VoiceEncodingBandwidth.B4400;
                case BandwidthType.K4800: return VoiceEncodingBandwidth.B4800;
                case BandwidthType.K5200: return VoiceEncodingBandwidth.B5200;
                case BandwidthType.K5600: return VoiceEncodingBandwidth.B5600;
                case BandwidthType.K6000: return VoiceEncodingBandwidth.B6000;
                case BandwidthType.K6400: return VoiceEncodingBandwidth.B6400;
                case BandwidthType.K6800: return VoiceEncodingBandwidth.B6800;
                case BandwidthType.K7200: return VoiceEncodingBandwidth.B7200;
                case BandwidthType.K7600: return VoiceEncodingBandwidth.B7600;
                case BandwidthType.K8000: return VoiceEncodingBandwidth.B8000;
                case BandwidthType.K10000: return VoiceEncodingBandwidth.B10000;
                case BandwidthType.K12000: return VoiceEncodingBandwidth.B12000;
                case BandwidthType.K14000: return VoiceEncodingBandwidth.B14000;
                case BandwidthType.K16000: return VoiceEncodingBandwidth.B16000;
                case BandwidthType.UNKNOWN: return VoiceEncodingBandwidth.NA;
                default: return VoiceEncodingBandwidth.NA;
            }
        }

        /// <summary>
        /// 聲音轉換指數
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static VoiceEncodingFactor ConvertFactorType(FactorType type)
        {
            // Maps FactorType to the VoiceEncodingFactor member of the same name, across the
            // nineteen members from F2_Negative and F1_Negative through F0 to F16.
            switch (type)
            {
                case FactorType.F2_Negative: return VoiceEncodingFactor.F2_Negative;
                case FactorType.F1_Negative: return VoiceEncodingFactor.F1_Negative;
                case FactorType.F0: return VoiceEncodingFactor.F0;
                case FactorType.F1: return VoiceEncodingFactor.F1;
                case FactorType.F2: return VoiceEncodingFactor.F2;
                case FactorType.F3: return VoiceEncodingFactor.F3;
                case FactorType.F4: return VoiceEncodingFactor.F4;
                case FactorType.F5: return VoiceEncodingFactor.F5;
                case FactorType.F6: return VoiceEncodingFactor.F6;
                case FactorType.F7: return VoiceEncodingFactor.F7;
                case FactorType.F8: return VoiceEncodingFactor.F8;
                case FactorType.F9: return VoiceEncodingFactor.F9;
                case FactorType.F10: return VoiceEncodingFactor.F10;
                case FactorType.F11: return VoiceEncodingFactor.F11;
                case FactorType.F12: return VoiceEncodingFactor.F12;
                case FactorType.F13: return VoiceEncodingFactor.F13;
                case FactorType.F14: return VoiceEncodingFactor.F14;
                case FactorType.F15: return VoiceEncodingFactor.F15;
                case FactorType.F16: return VoiceEncodingFactor.F16;
                // UNKNOWN has no return of its own; it falls through into the default branch, so
                // it and any unlisted value share the NA result.
                case FactorType.UNKNOWN:
                default: return VoiceEncodingFactor.NA;
            }
        }

        /// <summary>
        /// 聲音轉換指數
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static FactorType ConvertFactorType(VoiceEncodingFactor type)
        {
            // Reverse of the overload above. VoiceEncodingFactor.NA has no case and reaches the
            // default branch, giving UNKNOWN, which the forward overload turns back into NA.
            switch (type)
            {
                case VoiceEncodingFactor.F2_Negative: return FactorType.F2_Negative;
                case VoiceEncodingFactor.F1_Negative: return FactorType.F1_Negative;
                case VoiceEncodingFactor.F0: return FactorType.F0;
                case VoiceEncodingFactor.F1: return FactorType.F1;
                case VoiceEncodingFactor.F2: return FactorType.F2;
                case VoiceEncodingFactor.F3: return FactorType.F3;
                case VoiceEncodingFactor.F4: return FactorType.F4;
                case VoiceEncodingFactor.F5: return FactorType.F5;
                case VoiceEncodingFactor.F6: return FactorType.F6;
                case VoiceEncodingFactor.F7: return FactorType.F7;
                case VoiceEncodingFactor.F8: return FactorType.F8;
                case VoiceEncodingFactor.F9: return FactorType.F9;
                case VoiceEncodingFactor.F10: return FactorType.F10;
                case VoiceEncodingFactor.F11: return FactorType.F11;
                case VoiceEncodingFactor.F12: return FactorType.F12;
                case VoiceEncodingFactor.F13: return FactorType.F13;
                case VoiceEncodingFactor.F14: return FactorType.F14;
                case VoiceEncodingFactor.F15: return FactorType.F15;
                case VoiceEncodingFactor.F16: return FactorType.F16;
                default: return FactorType.UNKNOWN;
            }
        }

        /// <summary>
        /// 聲音轉換CVSD的Q值
        /// </summary>
        /// <param name="qioNumberType"></param>
        /// <returns></returns>
        public static int ConverQioNumberType(QioNumberType qioNumberType)
        {
            // Returns the integer written in the member name. Q0 to Q16 give 0 to 16 in steps of
            // one, after which only 20, 24, 28 and 32 are defined. An unlisted value returns 32,
            // the same as Q32, so a bad input reads as the largest value rather than failing.
            switch (qioNumberType)
            {
                case QioNumberType.Q0: return 0;
                case QioNumberType.Q1: return 1;
                case QioNumberType.Q2: return 2;
                case QioNumberType.Q3: return 3;
                case QioNumberType.Q4: return 4;
                case QioNumberType.Q5: return 5;
                case QioNumberType.Q6: return 6;
                case QioNumberType.Q7: return 7;
                case QioNumberType.Q8: return 8;
                case QioNumberType.Q9: return 9;
                case QioNumberType.Q10: return 10;
                case QioNumberType.Q11: return 11;
                case QioNumberType.Q12: return 12;
                case QioNumberType.Q13: return 13;
                case QioNumberType.Q14: return 14;
                case QioNumberType.Q15: return 15;
                case QioNumberType.Q16: return 16;
                case QioNumberType.Q20: return 20;
                case QioNumberType.Q24: return 24;
                case QioNumberType.Q28: return 28;
                case QioNumberType.Q32: return 32;
                default: return 32;
            }
        }

        /// <summary>
        /// 聲音轉換CVSD的Q值
        /// </summary>
        /// <param name="qioNumber"></param>
        /// <returns></returns>
        public static QioNumberType ConverQioNumberType(int qioNumber)
        {
            // Accepts exactly the integers the other overload can produce: 0 to 16, 20, 24, 28 and
            // 32. Any other integer, such as 17, 30 or -1, becomes Q32. So passing 17 through this
            // overload and then the other returns 32, not 17, and values between steps are never
            // rounded to the nearest step.
            switch (qioNumber)
            {
                case 0: return QioNumberType.Q0;
                case 1: return QioNumberType.Q1;
                case 2: return QioNumberType.Q2;
                case 3: return QioNumberType.Q3;
                case 4: return QioNumberType.Q4;
                case 5: return QioNumberType.Q5;
                case 6: return QioNumberType.Q6;
                case 7: return QioNumberType.Q7;
                case 8: return QioNumberType.Q8;
                case 9: return QioNumberType.Q9;
                case 10: return QioNumberType.Q10;
                case 11: return QioNumberType.Q11;
                case 12: return QioNumberType.Q12;
                case 13: return QioNumberType.Q13;
                case 14: return QioNumberType.Q14;
                case 15: return QioNumberType.Q15;
                case 16: return QioNumberType.Q16;
                case 20: return QioNumberType.Q20;
                case 24: return QioNumberType.Q24;
                case 28: return QioNumberType.Q28;
                case 32: return QioNumberType.Q32;
                default: return QioNumberType.Q32;
            }
        }

        /// <summary>
        /// 轉換優化器類型
        /// </summary>
        /// <param name="optimizerType">優化器類型</param>
        /// <returns></returns>
        public static NoiseFilterEqOptimizerType ConvertOptimizerType(OptimizerType optimizerType)
        {
            // Maps the seven OptimizerType steps, Positive3 down through Positive0 to Negative3,
            // to the NoiseFilterEqOptimizerType member of the same name.
            switch (optimizerType)
            {
                case OptimizerType.Positive3: return NoiseFilterEqOptimizerType.Positive3;
                case OptimizerType.Positive2: return NoiseFilterEqOptimizerType.Positive2;
                case OptimizerType.Positive1: return NoiseFilterEqOptimizerType.Positive1;
                case OptimizerType.Positive0: return NoiseFilterEqOptimizerType.Positive0;
                case OptimizerType.Negative1: return NoiseFilterEqOptimizerType.Negative1;
                case OptimizerType.Negative2: return NoiseFilterEqOptimizerType.Negative2;
                case OptimizerType.Negative3: return NoiseFilterEqOptimizerType.Negative3;
                // UNKNOWN falls through into the default branch, so it and any unlisted value
                // yield NA.
                case OptimizerType.UNKNOWN:
                default: return NoiseFilterEqOptimizerType.NA;
            }
        }

        /// <summary>
        /// 轉換優化器類型
        /// </summary>
        /// <param name="optimizerType">優化器類型</param>
        /// <returns></returns>
        public static OptimizerType ConvertOptimizerType(NoiseFilterEqOptimizerType optimizerType)
        {
            // Reverse of the overload above. NA and any unlisted value yield UNKNOWN, so round
            // trips hold for all seven steps and for the NA and UNKNOWN pair.
            switch (optimizerType)
            {
                case NoiseFilterEqOptimizerType.Positive3: return OptimizerType.Positive3;
                case NoiseFilterEqOptimizerType.Positive2: return OptimizerType.Positive2;
                case NoiseFilterEqOptimizerType.Positive1: return OptimizerType.Positive1;
                case NoiseFilterEqOptimizerType.Positive0: return OptimizerType.Positive0;
                case NoiseFilterEqOptimizerType.Negative1: return OptimizerType.Negative1;
                case NoiseFilterEqOptimizerType.Negative2: return OptimizerType.Negative2;
                case NoiseFilterEqOptimizerType.Negative3: return OptimizerType.Negative3;
                case NoiseFilterEqOptimizerType.NA: return OptimizerType.UNKNOWN;
                default: return OptimizerType.UNKNOWN;
            }
        }
    }
}
