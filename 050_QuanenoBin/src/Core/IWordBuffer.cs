namespace Quaneno.Bin.Core
{
    /// <summary>
    /// zh-TW : 工作區的介面。
    /// en-US : Interface of word buffer.
    /// </summary>
    internal interface IWordBuffer
    {
        /// <summary>
        /// zh-TW : 主機板端的工作區。
        /// en-US : The indexer of buffer.
        /// </summary>
        /// <param name="index">
        /// zh-TW : 索引編號。
        /// en-US : Index number.
        /// </param>
        /// <returns>
        /// zh-TW : 編碼。
        /// en-US : Code.
        /// </returns>
        int this[long index] { get; set; }
    }
}
