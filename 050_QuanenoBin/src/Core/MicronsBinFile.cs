/*
 * Base for bin files that also expose Nyasm file info. Each instance gets its own new
 * NyasmBinFileInfo, and all other arguments go to BaseBinFile.
 */
using System.Reflection;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public abstract class MicronsBinFile : BaseBinFile, INyasmBinFile
    {
        public NyasmBinFileInfo NyasmBinFileInfo { get; } = new NyasmBinFileInfo();

        protected MicronsBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null) : base(binFileInfo, product, version) { }
    }
}
