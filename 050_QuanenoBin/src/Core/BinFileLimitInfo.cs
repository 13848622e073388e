/*
 * Limit data of a limited-burn bin file: original checksum, agent, burn-count file id, paths and
 * size. The string members default to empty rather than null.
 */
namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 燒錄次數資訊
    /// </summary>
    public class BinFileLimitInfo
    {
        public BinFileLimitInfo() { }

        /// <summary>
        /// 燒錄文件原本的Checksum值
        /// </summary>
        public string Checksum { get; internal set; } = string.Empty;

        /// <summary>
        /// 代理商資訊
        /// </summary>
        public string Agent { get; internal set; } = string.Empty;

        /// <summary>
        /// 燒錄次數加" "
        /// </summary>
        public string FileId { get; internal set; } = string.Empty;

        /// <summary>
        /// BaseViewBinFile.LimitInformation exposes only the file-name part of this path.
        /// </summary>
        public string FilePath { get; internal set; } = string.Empty;

        public string NewFilePath { get; internal set; } = string.Empty;

        internal byte[] ExtraData { get; set; } = new byte[0];

        /// <summary>
        /// 燒錄檔檔案大小
        /// </summary>
        public int FileSize { get; internal set; }
    }
}
