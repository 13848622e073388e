/*
 * Binary file type with no members of its own; the constructor forwards file info, product
 * attribute and version unchanged to MicronsBinFile.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using reflection = System.Reflection;
using static Quaneno.Core.QuanenoRiffFileInfo;

namespace Quaneno.Bin.Core
{
    public class NY9UBBinFile : MicronsBinFile
    {
        public NY9UBBinFile(BinFileInfo binFileInfo, reflection.AssemblyProductAttribute product = null, QuanenoRiffFileVersion version = null) : base(binFileInfo, product, version)
        {
        }
    }
}
