/*
 * Adds nothing to MicronsBinFile: the constructor hands the file info, optional product and
 * version straight to the base.
 */
using System.Reflection;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    // dummy class
    public class NY4PlusBinFile : MicronsBinFile
    {
        public NY4PlusBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        { }
    }
}
