using Quaneno.Core;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 系統常數集合
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Waveforce Envelop檔案大小
        /// </summary>
        public const int WP_ENVELOP_SIZE = 33;


        /// <summary>
        /// 調整單位比例
        /// </summary>
        internal const double SCALE = 0.78125;

    }
}
