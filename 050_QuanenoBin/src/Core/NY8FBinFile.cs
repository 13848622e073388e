/*
 * Adds nothing to MicronsBinFile: the constructor hands the file info, optional product and
 * version straight to the base.
 */
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY8FBinFile : MicronsBinFile
    {
        public NY8FBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        { }
    }
}
