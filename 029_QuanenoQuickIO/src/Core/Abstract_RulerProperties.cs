using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 標尺屬性抽象類別
    /// </summary>
    internal abstract class Abstract_RulerProperties : NotifyData
    {
        /// <summary>
        ///總偏移量
        /// </summary>
        public double TotalOffset
        {
            get
            {
                // With the defaults this is 4 + 3 = 7.
                return StartOffset + EndOffset;
            }
        }

        /// <summary>
        /// 起始偏移量
        /// </summary>
        public double StartOffset { get; set; } = 4;

        /// <summary>
        /// 結尾偏移量
        /// </summary>
        public double EndOffset { get; set; } = 3;

        /// <summary>
        /// 刻度長度
        /// </summary>
        public double ScaleLength { get; set; } = 6;

        /// <summary>
        /// 次刻度長度
        /// </summary>
        public double SubScaleLength { get; set; } = 3;

    }

}
