using Quaneno.Mp3Like.Core.Enums;

namespace Mp3Like.Data
{
    /// <summary>
    /// Speaker parameters: power, size range, and diaphragm, frame and magnet types. A plain
    /// holder; nothing keeps MinSize at or below MaxSize.
    /// </summary>
    public class SpeakerContent
    {
        /// <summary>
        /// 功率
        /// </summary>
        public float Watt { get; set; }
        /// <summary>
        /// 最大尺寸
        /// </summary>
        public int MaxSize { get; set; }
        /// <summary>
        /// 最小尺寸
        /// </summary>
        public int MinSize { get; set; }
        /// <summary>
        /// 纸盆类型
        /// </summary>
        public DiaphragmTypes DiaphragmType { get; set; }
        /// <summary>
        /// 骨架类型
        /// </summary>
        public FrameTypes FrameType { get; set; }
        /// <summary>
        /// 磁钢类型
        /// </summary>
        public MagnetTypes MagnetType { get; set; }
    }
}
