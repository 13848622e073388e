/*
 * Groups the sections of one split segment. A new Segment holds an empty array, so DataCount is 0
 * until Data is set.
 */
namespace Quaneno.Audio.WSK.Core
{
    /// <summary>
    /// WSK檔案分切片段的單位
    /// </summary>
    public class Segment
    {
        public Segment()
        {
            this.Data = new Section[0];
        }

        public Segment(Section[] data)
        {
            this.Data = data;
        }

        /// <summary>
        /// Segment中的Section資料
        /// </summary>
        public Section[] Data { get; set; }

        /// <summary>
        /// Segment中的Section的數量
        /// </summary>
        public int DataCount { get { return this.Data.Length; } }
    }
}
