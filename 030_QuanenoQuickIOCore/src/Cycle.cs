namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 週期資訊
    /// </summary>
    internal class Cycle
    {
        /// <summary>
        /// 起始位址
        /// </summary>
        internal long StartAddress { get; set; }
        /// <summary>
        /// 結束位址
        /// </summary>
        internal long EndAddress { get; set; }
        /// <summary>
        /// 準位
        /// </summary>
        internal byte Level { get; set; }
        /// <summary>
        /// 工作週期
        /// </summary>
        internal byte Duty { get; set; }
    }
}
