/*
 * Adds nothing to NY3AViewBinFile; it only forwards a past-format NY3 reader to that constructor.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 表示用Bin
    /// NY31以降、Quaneno.Bin.Core.ViewInterface.IOtpBinFileの実装
    /// </summary>
    internal class NY3AAViewBinFile : NY3AViewBinFile
    {
        internal NY3AAViewBinFile(absNY3PastBinFileReader binFileReader) : base(binFileReader)
        {
        }
    }
}
