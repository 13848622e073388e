/*
 * Same shape as the other NY3 pairs: a public NY3BinFile subclass forwarding file info, product
 * and version, and an internal NY3BViewBinFile view taking either reader type and keeping every
 * default check.
 */
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY3BBBinFile : NY3BinFile
    {
        public NY3BBBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {
        }
    }

    internal class NY3BBViewBinFile : NY3BViewBinFile
    {
        internal NY3BBViewBinFile(absNY3PastBinFileReader binFileReader)
            : base(binFileReader)
        {
        }

        internal NY3BBViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
        }
    }
}
