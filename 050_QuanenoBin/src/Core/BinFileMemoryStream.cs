/*
 * MemoryStream that also keeps the source file path when it is built from a FileStream.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 額外包裝的 MemoryStream，用於紀錄檔案路徑。
    /// </summary>
    internal class BinFileMemoryStream : MemoryStream
    {
        /// <summary>
        /// 檔案路徑
        /// </summary>
        internal string FilePath { get; private set; }

        /// <summary>
        /// Wraps the given bytes; FilePath stays null unless the second argument is a FileStream.
        /// </summary>
        internal BinFileMemoryStream(byte[] buffer, Stream stream) : base(buffer)
        {
            if (stream is FileStream fileStream)
            {
                FilePath = fileStream.Name;
            }
        }

        /// <summary>
        /// Copies the file from its current position to the end, then rewinds so reads start at the
        /// beginning.
        /// </summary>
        internal BinFileMemoryStream(FileStream fileStream)
        {
            fileStream.CopyTo(this);
            FilePath = fileStream.Name;
            Position = 0;
        }
    }
}
