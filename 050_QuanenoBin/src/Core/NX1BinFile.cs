/*
 * A concrete MicronsBinFile with no members of its own; every argument goes to the base
 * constructor.
 */
using System.Reflection;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NX1BinFile : MicronsBinFile
    {
        public NX1BinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null) : base(binFileInfo, product, version) { }
    }
}
