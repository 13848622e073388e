using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Core.New;


namespace Quaneno.Bin.Core
{
    // 20160602
    // 不可隨意更改欄位及方法 會影響元件相容
    public class NXPSPIBinFile : SPIBaseBinFile
    {
        // 20160602
        // 不可隨意更改欄位及方法 會影響元件相容
        public NXPSPIBinFile(NXPSpiBinFileInfo spiBinFileInfo, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(spiBinFileInfo, version)
        {

        }
    }
}
