/*
 * Mix-mode size model that takes each segment's size from the shared NY6VoiceEncoder, pads after
 * PCM segments and adds a fixed per-segment overhead. The target is samples × TargetBitScale /
 * 100, and segment counts may reach 65535.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.NY6;
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY6
{
    /// <summary>
    /// Mix模式编码器
    /// </summary>
    internal class MixModeEncoder : AbstractMixModeEncoder
    {
        protected override byte UnitBit { get; } = 5;
        /// <summary>
        /// 构造方法，初始化编码配置
        /// </summary>
        /// <param name="encoder">NY6语音编码器</param>
        internal MixModeEncoder(NY6VoiceEncoder encoder) : base(encoder)
        {

        }

        protected internal override int GetTargetROMSize(List<Tuple<int, VoiceEncodingFactor>> splits)
        {
            int _totalSize = 0;
            var count = 0;
            foreach (var item in splits)
            {
                count++;
                // Adpcm4 maps to ADPCM_4, PCM_8_Intergt passes through, and anything else is sized
                // as ADPCM_5.
                _totalSize += this.Encoder.GetTargetROMSize(new NY6SampleCountRomSizeConfig(item.Item1, item.Item2 == VoiceEncodingFactor.PCM_8_Intergt ? item.Item2 : item.Item2 == VoiceEncodingFactor.Adpcm4 ? VoiceEncodingFactor.ADPCM_4 : VoiceEncodingFactor.ADPCM_5, false));
                // After a PCM segment that is not the last, the running total is padded to a
                // multiple of 16, e.g. 1000 → 1008.
                if (item.Item2 == VoiceEncodingFactor.PCM_8_Intergt && count != splits.Count)
                {
                    if (_totalSize % 16 != 0)
                        _totalSize += 16 - _totalSize % 16;
                }
            }
            // (segments + 1) × 10, rounded up to 16, e.g. 2 segments: 30 → 32.
            var _endTotalSize = (splits.Count + 1) * 10;
            if (_endTotalSize % 16 != 0)
                _endTotalSize += 16 - _endTotalSize % 16;

            _totalSize += _endTotalSize;
            return _totalSize;
        }
        /// <summary>
        /// E.g. 10000 samples with scale 412 give 41200.
        /// </summary>
        protected override ulong GetTargetDefaultBit(int sampleCount, VoiceEncodingFactor factor)
            => (ulong)(sampleCount * (this.ConstantCollection[factor].TargetBitScale / 100.0d));
        protected override int MaxCount => 65535;
    }
}
