/*
 * A MicronsBinFile subtype that adds no members; its constructor hands the bin file info, product
 * attribute and RIFF version to the base unchanged.
 */
using Quaneno.Core;
using System.Reflection;

namespace Quaneno.Bin.Core
{
    public class IxbeZoBinFile : MicronsBinFile
    {
        public IxbeZoBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null) : base(binFileInfo, product, version)
        {
        }
    }
}
