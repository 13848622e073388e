/*
 * A BaseBinFile built from file info only, passing null as the second argument.
 */
namespace Quaneno.Bin.Core
{
    internal class LimitWriteTimeBinFile : BaseBinFile
    {
        internal LimitWriteTimeBinFile(BinFileInfo binFileInfo) : base(binFileInfo, null) { }
    }
}
