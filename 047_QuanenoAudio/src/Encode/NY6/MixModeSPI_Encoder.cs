/*
 * Mix-mode size model for the SPI variant. Each segment's byte count comes from a closed-form
 * formula for its factor, plus 8 bytes per segment and one more, and UnitBit 8 turns bytes into
 * bits. The target adds 8 bits per started 80, and segment counts may reach 16777215.
 */
using Quaneno.Audio.Encode.NY6;
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY6
{
    internal class MixModeSPI_Encoder : AbstractMixModeEncoder
    {
        /// <summary>
        /// Mix码表语音压缩SPI的MaxCount大小 ;其他型号为：65535
        /// </summary>
        protected override int MaxCount => 16777215;

        protected override byte UnitBit { get; } = 8;

        /// <summary>
        /// 构造方法，初始化编码配置
        /// </summary>
        /// <param name="encoder">NY6语音编码器</param>
        internal MixModeSPI_Encoder(NY6VoiceEncoder encoder) : base(encoder)
        {
        }

        protected internal override int GetTargetROMSize(List<Tuple<int, VoiceEncodingFactor>> splits)
        {
            // Overhead of 8 bytes per segment plus one, e.g. 2 segments → 24.
            int _totalSize = (splits.Count + 1) * 8;

            foreach (var split in splits)
            {
                // Segments that are neither PCM_8_Intergt nor Adpcm4 are sized with the 5-bit
                // formula.
                if (split.Item2 == VoiceEncodingFactor.PCM_8_Intergt)
                {
                    _totalSize += this.PCMTargetRomSize_SPI(split.Item1);
                }
                else if (split.Item2 == VoiceEncodingFactor.Adpcm4)
                {
                    _totalSize += this.Bit4TargetRomSize_SPI(split.Item1);
                }
                else
                {
                    _totalSize += this.Bit5TargetRomSize_SPI(split.Item1);
                }
            }
            return _totalSize;
        }

        /// <summary>
        ///返回总数需要的Byte数量（4bit区间）spi情况下：
        /// </summary>
        /// <param name="totalSampleCount">片段采样点数</param>
        /// <returns>返回总数需要的Byte数量（4bit区间）spi情况下：</returns>
        private int Bit4TargetRomSize_SPI(int totalSampleCount)
        {
            // Pads n + 5 up to a multiple of 5; n % 5 equals (n + 5) % 5, so the adjustment still
            // fits. It then counts started 20-sample units and sizes 5 × 4 / 2 × 10 bits per group
            // of 5, plus 8 per unit, minus 10, rounded up to bytes. E.g. n = 100: 105 samples, 6
            // units, 420 + 48 − 10 = 458 → 464 bits → 58 bytes.
            int _totalSampleCount = totalSampleCount + 5;
            if (totalSampleCount % 5 != 0) _totalSampleCount += (5 - totalSampleCount % 5);
            int _unitCount = _totalSampleCount / 20;
            if (_totalSampleCount % 20 != 0) _unitCount++;

            int _totalSize = _totalSampleCount / 5 * 4 / 2 * 10 + (_unitCount) * 8 - 10;
            if (_totalSize % 8 != 0) _totalSize += 8 - _totalSize % 8;

            return _totalSize / 8;
        }

        /// <summary>
        /// 返回总数需要的Byte数量（5bit区间）
        /// </summary>
        ///  <param name="totalSampleCount">片段采样点数</param>
        /// <returns>返回总数需要的Byte数量（5bit区间）</returns>
        internal int Bit5TargetRomSize_SPI(int totalSampleCount)
        {
            // Makes n + 2 even and adds 8 bits per started 16 samples. E.g. n = 100: 102 samples,
            // 7 blocks, 510 + 56 = 566 → 568 bits → 71 bytes.
            int _totalSampleCount = totalSampleCount + 2;
            if (totalSampleCount % 2 != 0) _totalSampleCount++;
            int _divid = _totalSampleCount / 16;
            if (_totalSampleCount % 16 != 0) _divid++;

            int _totalSize = _totalSampleCount / 2 * 10 + (_divid) * 8;
            if (_totalSize % 8 != 0) _totalSize += 8 - _totalSize % 8;

            return _totalSize / 8;
        }

        /// <summary>
        /// 返回总数需要的Byte数量（10bit区间）
        /// </summary>
        /// <param name="totalSampleCount">片段采样点数</param>
        /// <returns>返回总数需要的Byte数量（10bit区间）</returns>
        internal int PCMTargetRomSize_SPI(int totalSampleCount)
        {
            int _totalCount = 0;

            // n + 1 samples at 10 bits each, rounded up to bytes, e.g. n = 100: 1010 bits → 127
            // bytes.
            int _totalSize = (totalSampleCount + 1) * 10;
            _totalCount = _totalSize / 8;
            if (_totalSize % 8 != 0) _totalCount++;
            return _totalCount;
        }

        protected override ulong GetTargetDefaultBit(int sampleCount, VoiceEncodingFactor factor)
        {
            // E.g. 10000 samples with scale 412: 41200 bits, plus ceil(41200 / 80) = 515 × 8 =
            // 4120, gives 45320.
            ulong _total = (ulong)((double)sampleCount * this.ConstantCollection[factor].TargetBitScale / 100.0d);
            var _divid = (int)Math.Ceiling(_total / 80.0d);
            return _total + (ulong)(_divid * 8);
        }
    }
}
