/*
 * Holds the outcome of resampling a sound at an expected rate: whether it was resampled, and if
 * so, the new rate, total sample count and loop bounds used to find sections in the resampled
 * data.
 */
namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// 外部から指定された想定のサンプリング周波数をリサンプルしたときの結果
    /// </summary>
    internal class ResampleDetailResult : IResampleResult
    {
        /// <summary>
        /// The parameterless form means no resampling took place; the rate, count and loop bounds
        /// stay 0.
        /// </summary>
        internal ResampleDetailResult()
        {
            this.IsResample = false;
        }

        /// <summary>
        /// The int rate is stored in a double property, and the loop bounds are sample indices in
        /// the resampled data.
        /// </summary>
        internal ResampleDetailResult(bool isResample, int newSampleRate, long newSampleCount, int newloopStart, int newLoopEnd)
        {
            this.IsResample = isResample;
            this.NewSampleRate = newSampleRate;
            this.NewSampleCount = newSampleCount;
            this.NewLoopStart = newloopStart;
            this.NewLoopEnd = newLoopEnd;
        }
        public bool IsResample { get; }

        /// <summary>
        /// リサンプルされてしまった音データのサンプリング周波数
        /// </summary>
        public double NewSampleRate { get; }

        /// <summary>
        /// 今回のリサンプルで算出された全体のサンプルカウント
        /// </summary>
        internal long NewSampleCount { get; }

        /// <summary>
        /// 今回のリサンプルで算出されたループ開始サンプルカウント
        /// </summary>
        internal int NewLoopStart { get; }

        /// <summary>
        /// 今回のリサンプルで算出されたループ終了サンプルカウント
        /// </summary>
        internal int NewLoopEnd { get; }
    }
}
