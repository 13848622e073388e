/*
 * NY9UP bin file type adding nothing; info, optional product attribute and RIFF version go to
 * MicronsBinFile.
 */
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Core.New;

namespace Quaneno.Bin.Core
{
    public class NY9UPBinFile : MicronsBinFile
    {
        public NY9UPBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null,
            QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {

        }
    }
}
