/*
 * A public bin-file type with no members of its own; its constructor passes file info, product and
 * version unchanged to MicronsBinFile.
 */
using System.Reflection;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY7BinFile : MicronsBinFile
    {
        #region CONSTRUCTION
        public NY7BinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {
        }
        #endregion
    }
}
