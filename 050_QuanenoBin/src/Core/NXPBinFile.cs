/*
 * NXP bin file type that adds nothing, passing the info, optional product attribute and RIFF
 * version to MicronsBinFile.
 */
using System.Reflection;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    // 不可隨意更改 調整這個class的欄位及方法 因為會影響元件相容
    public class NXPBinFile : MicronsBinFile
    {
        public NXPBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {
            
        }        
    }
}
