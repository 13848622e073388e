/*
 * Holds the frame budgets that the encoders' ForceNextFrameInto uses to size frames, and two
 * tables keyed by VoiceEncodingFactor.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY5
{
    internal static class Constants
    {
        /// <summary>
        /// Frame budget for the 4-bit encoders, counted as samples plus QIO-flagged samples. A
        /// frame closes once that sum reaches 20.
        /// </summary>
        public const int FrameSize4Bit = 20;

        /// <summary>
        /// Same samples-plus-flags budget for the 5-bit encoders, which close a frame at 16.
        /// </summary>
        public const int FrameSize5Bit = 16;

        /// <summary>
        /// When converted to 10PCM
        /// </summary>
        public const int FrameSizePCM = 8;

        /// <summary>
        /// Known bug fix frame size
        /// </summary>
        public const int FrameSizeFixIcBug = 12;

        public const int MaxQio = 32;

        /// <summary>
        /// 対象エラー重み付けベクトル（New）
        /// </summary>
        internal static readonly Dictionary<VoiceEncodingFactor, double> ErrorWeightFactorvector = new Dictionary<VoiceEncodingFactor, double>()
            {
                { VoiceEncodingFactor.Lowest , -1},
                { VoiceEncodingFactor.Level12 , 0.01125},
                { VoiceEncodingFactor.Level11 , 0.0135},
                { VoiceEncodingFactor.Level10 , 0.0165},
                { VoiceEncodingFactor.Level9 , 0.02},
                { VoiceEncodingFactor.Level8 , 0.0245},
                { VoiceEncodingFactor.Level7 , 0.031},
                { VoiceEncodingFactor.Level6 , 0.04},
                { VoiceEncodingFactor.Level5 , 0.05},
                { VoiceEncodingFactor.Level4 , 0.07},
                { VoiceEncodingFactor.Level3 , 0.08},
                { VoiceEncodingFactor.Level2 , 0.09},
                { VoiceEncodingFactor.Highest, 3.000}
            };

        /// <summary>
        /// Values fall steadily from 1 at Lowest to 0.400 at Highest. The error-weight table above
        /// instead rises from 0.01125 at Level12 to 3.000 at Highest, and maps Lowest to -1.
        /// </summary>
        internal static readonly Dictionary<VoiceEncodingFactor, double> TargetRomSizeFactorVector = new Dictionary<VoiceEncodingFactor, double>()
        {
            { VoiceEncodingFactor.Lowest , 1},
            { VoiceEncodingFactor.Level12 , 0.560},
            { VoiceEncodingFactor.Level11 , 0.540},
            { VoiceEncodingFactor.Level10 , 0.520},
            { VoiceEncodingFactor.Level9 , 0.500},
            { VoiceEncodingFactor.Level8 , 0.484},
            { VoiceEncodingFactor.Level7 , 0.468},
            { VoiceEncodingFactor.Level6 , 0.452},
            { VoiceEncodingFactor.Level5 , 0.436},
            { VoiceEncodingFactor.Level4 , 0.424},
            { VoiceEncodingFactor.Level3 , 0.412},
            { VoiceEncodingFactor.Level2 , 0.404},
            { VoiceEncodingFactor.Highest, 0.400}
        };
    }
}
