using System.Reflection;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// For second generation device to QuanenoRiff file.
    /// </summary>
    public class NY6BinFile : MicronsBinFile
    {
        #region CONSTRUCTION
        public NY6BinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {
        }
        #endregion
    }
}
