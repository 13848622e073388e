/*
 * Binary file type that adds nothing to MicronsBinFile; its constructor passes file info, optional
 * product attribute and version straight to the base.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using reflection = System.Reflection;
using static Quaneno.Core.QuanenoRiffFileInfo;

namespace Quaneno.Bin.Core
{
    public class NY9UABinFile : MicronsBinFile
    {
        public NY9UABinFile(BinFileInfo binFileInfo, reflection.AssemblyProductAttribute product = null, QuanenoRiffFileVersion version = null) : base(binFileInfo, product, version)
        {
        }
    }
}
