/*
 * A public bin file type whose constructor passes bin info, product attribute and version straight
 * to MicronsBinFile.
 */
using System.Reflection;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    public class NY4BinFile : MicronsBinFile
    {
        public NY4BinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        { }
    }
}
